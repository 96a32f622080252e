/*
 * Immutable outcome of one measurement: its identifier, measured components and run duration.
 */
using System;
using System.Collections.Generic;

namespace vera_queen
{
    public record ExperimentResult
    {
        public string Id { get; init; }
        public IReadOnlyList<Measurement> List { get; init; }
        public TimeSpan Duration { get; init; }
    }
}
