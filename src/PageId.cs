namespace vera_queen
{
    /// <summary>
    /// ProcessSelector comes first, so the default state starts on it.
    /// </summary>
    public enum PageId
    {
        ProcessSelector,
        LoopSelector,
        Experiment
    }
}
