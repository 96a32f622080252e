/*
 * Lets the user choose how many loops to run and then start them. The minus and plus buttons only
 * dispatch actions, and the reducer applies the limits to the count. The Count text follows
 * TotalLoopCount through a binder that subscribes on Loaded and unsubscribes on Unloaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace vera_queen
{
    public partial class LoopSelectorPage : UserControl
    {
        private readonly Reduxed.UIReadBinder binder = new Reduxed.UIReadBinder(false);
        private readonly Reduxed.IActionDispatcher dispatcher;
        private readonly LoopDriver driver;

        public LoopSelectorPage(ReduxSimple.ReduxStore<State> store, Reduxed.IActionDispatcher dispatcher, LoopDriver driver)
        {
            InitializeComponent();
            this.dispatcher = dispatcher;
            this.driver = driver;

            binder.BindText(Count, store.Select(x => Format.ValueOrInfinity(x.TotalLoopCount)));

            // Arm and Disarm each toggle every binding, so they depend on Loaded and Unloaded
            // alternating; two Arm calls in a row would drop the subscription.
            Loaded += (s, e) => binder.Arm();
            Unloaded += (s, e) => binder.Disarm();
        }

        private void Minus_Click(object sender, RoutedEventArgs e)
        {
            dispatcher.Dispatch(new DecreaseLoopCountAction());
        }

        private void Plus_Click(object sender, RoutedEventArgs e)
        {
            dispatcher.Dispatch(new IncreaseLoopCountAction());
        }

        /// <summary>
        /// This awaits the whole run, including the repeat-time waits between loops. The page
        /// itself switches to Experiment as soon as StartAction is dispatched.
        /// </summary>
        private async void Start_Click(object sender, RoutedEventArgs e)
        {
            await driver.Start();
        }
    }
}
