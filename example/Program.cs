using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using UniPie;

namespace Example
{
    /// <summary>
    /// A window with a PieMenu: the slice under the mouse is selected, and the title shows SelectedSliceIndex.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // One definition a slice; every fourth slice, from Slice2 on, is disabled.
            ObservableCollection<SliceDefinition> definitions = new ObservableCollection<SliceDefinition>();
            for (int i = 0; i < 17; i++)
            {
                definitions.Add(new SliceDefinition { IsEnabled = i % 4 != 2 });
            }
            PieMenu menu = new PieMenu { SliceDefinitions = definitions };
            Window window = new Window { Title = "PieMenu example", Width = 400, Height = 400, Content = menu };

            // The host's part: select the slice under the mouse.
            foreach (PieSlice slice in menu.PieContainer.Children.OfType<PieSlice>())
            {
                slice.MouseEnter += (sender, e) => slice.IsSelected = true;
                slice.MouseLeave += (sender, e) => slice.IsSelected = false;
            }
            menu.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedSliceIndex")
                {
                    window.Title = "SelectedSliceIndex: " + menu.SelectedSliceIndex;
                }
            };
            new Application().Run(window);
        }
    }
}
