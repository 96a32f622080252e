/*
 * Main window that holds a page frame and a text console. Whenever the store's Page changes, the
 * matching control is resolved from the service provider and placed in Frame, and an unknown page
 * id throws NotImplementedException. AppendText and AppendError each add one paragraph to the
 * console, and they differ only in colour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Extensions.DependencyInjection;
using ReduxSimple;

namespace vera_queen
{
    // Interaction logic for MainWindow.xaml
    public partial class MainWindow : Window
    {
        private static readonly FontFamily consoleFont = new FontFamily("Courier New");
        private readonly BlockCollection blocks;

        public MainWindow(ReduxStore<State> store, IServiceProvider provider)
        {
            InitializeComponent();

            var doc = new FlowDocument {PagePadding = new Thickness(2)};
            // Blocks is kept so that later appends go straight into the document shown in Console.
            blocks = doc.Blocks;
            Console.Document = doc;

            store.Select(state => state.Page)
                .Subscribe(page => Frame.Child = ControlFor(page, provider));
        }

        public static Control ControlFor(PageId page, IServiceProvider provider)
        {
            // GetRequiredService throws if the page type is not registered with the provider.
            return page switch
            {
                PageId.ProcessSelector => provider.GetRequiredService<ProcessSelectorPage>(),
                PageId.LoopSelector => provider.GetRequiredService<LoopSelectorPage>(),
                PageId.Experiment => provider.GetRequiredService<ExperimentPage>(),
                _ => throw new NotImplementedException()
            };
        }

        public void AppendText(string text)
        {
            AddColoredText(text, Brushes.White);
        }

        private void AddColoredText(string text, SolidColorBrush color)
        {
            blocks.Add(new Paragraph(new Run(text)
            {
                Foreground = color,
                FontFamily = consoleFont,
                FontSize = 12
            })
            {
                // Zero margin removes the default paragraph spacing, so each appended message sits
                // directly under the one before it.
                Margin = new Thickness(0)
            });
        }

        public void AppendError(string message)
        {
            AddColoredText(message, Brushes.LightCoral);
        }
    }
}
