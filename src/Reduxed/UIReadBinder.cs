using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace vera_queen.Reduxed
{
    /// <summary>
    /// This class to isolates store subscriptions from the UI components. It provides Arm() and Disarm() methods
    /// so the lifecycle of UI components can be tied to data subscriptions.
    /// </summary>
    public class UIReadBinder
    {
        /// <summary>
        /// Actions run in the order they were added, on both Arm and Disarm.
        /// </summary>
        private readonly IList<Action> actions = new List<Action>();
        private readonly bool trackOutOfOrder;
        private int count;

        /// <summary>
        /// trackOutOfOrder only controls whether Arm records the number of registered actions in
        /// count.
        /// </summary>
        public UIReadBinder(bool trackOutOfOrder)
        {
            this.trackOutOfOrder = trackOutOfOrder;
        }

        public void Add(Action action) => actions.Add(action);

        public void Arm()
        {
            if (trackOutOfOrder)
            {
                count = actions.Count;
            }

            foreach (var action in actions)
            {
                action();
            }
        }

        public void Disarm()
        {
            foreach (var action in actions)
            {
                action();
            }
        }
    }
}
