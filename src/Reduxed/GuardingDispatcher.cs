using System;
using Microsoft.Extensions.Logging;

namespace vera_queen.Reduxed
{
    /// <summary>
    /// Forwards each action to the inner dispatcher. An exception thrown there is logged with the
    /// action instead of reaching the caller.
    /// </summary>
    public class GuardingDispatcher : IActionDispatcher
    {
        private readonly IActionDispatcher inner;
        private readonly ILogger logger;

        public GuardingDispatcher(IActionDispatcher inner, ILogger logger)
        {
            this.inner = inner;
            this.logger = logger;
        }

        public void Dispatch(object action)
        {
            try
            {
                inner.Dispatch(action);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Dispatching {Action} failed", action);
            }
        }
    }
}
