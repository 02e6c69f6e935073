using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace UniPie
{
    /// <summary>
    /// One slice of a PieMenu: Slice0 is the centre disc, Slice1 to Slice16 the wedges around it.
    /// </summary>
    public partial class PieSlice : UserControl, INotifyPropertyChanged
    {
        public PieSlice()
        {
            InitializeComponent();
        }

        //IsSelected
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(PieSlice),
            new UIPropertyMetadata(SlicePropertyChanged));
        [Category("Common")]
        public bool IsSelected
        {
            get
            {
                return (bool)this.GetValue(IsSelectedProperty);
            }
            set
            {
                // SlicePropertyChanged raises the one notice of the change.
                this.SetValue(IsSelectedProperty, value);
            }
        }
        //Definition
        public static readonly DependencyProperty DefinitionProperty =
            DependencyProperty.Register("Definition", typeof(SliceDefinition), typeof(PieSlice),
            new UIPropertyMetadata(SlicePropertyChanged));
        [Category("Common")]
        public SliceDefinition Definition
        {
            get
            {
                return (SliceDefinition)this.GetValue(DefinitionProperty);
            }
            set
            {
                this.SetValue(DefinitionProperty, value);
            }
        }
        private static void SlicePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Continue only if d is a PieSlice.
            PieSlice pie_slice = d as PieSlice;
            if (null != pie_slice)
            {
                pie_slice.HandlePropertyChanged(e.Property.ToString());
            }
        }

        // INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void HandlePropertyChanged(string property)
        {
            if (null != PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }

            switch (property)
            {
                case "IsSelected":
                case "Definition":
                    UpdateVisualStates();
                    break;
            }
        }

        /// <summary>
        /// Show whether the slice is selected, and whether its definition is enabled (none counts as disabled)
        /// </summary>
        public void UpdateVisualStates()
        {
            VisualStateManager.GoToState(this, IsSelected ? "Selected" : "Unselected", false);
            VisualStateManager.GoToState(this, (Definition != null && Definition.IsEnabled) ? "Enabled" : "Disabled", false);
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            UpdateVisualStates();
        }

        //Redraw the slice's own part of the pie, which all slices share one Grid cell for.
        private void HandleSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The number follows a non-digit prefix, as PieMenu reads it: "Slice12" gives 12.
            string[] split_name = Regex.Split(this.Name, @"\D+");
            if (string.IsNullOrEmpty(split_name[1]))
            {
                return;
            }
            int number = int.Parse(split_name[1]);
            double radius = Math.Min(ActualWidth, ActualHeight) / 2;
            double inner = radius * CentreRatio;
            Point centre = new Point(ActualWidth / 2, ActualHeight / 2);

            if (number == 0)
            {
                SlicePath.Data = new EllipseGeometry(centre, inner, inner);
                return;
            }
            // Slice1 is centred at the top, and the wedges go on clockwise.
            double start = (number - 1.5) * WedgeAngle;
            double end = start + WedgeAngle;
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(PointAt(centre, radius, start), true, true);
                context.ArcTo(PointAt(centre, radius, end), new Size(radius, radius), 0, false, SweepDirection.Clockwise, true, false);
                context.LineTo(PointAt(centre, inner, end), true, false);
                context.ArcTo(PointAt(centre, inner, start), new Size(inner, inner), 0, false, SweepDirection.Counterclockwise, true, false);
            }
            SlicePath.Data = geometry;
        }

        // The point at a distance from the centre, at an angle in degrees clockwise from the top.
        private static Point PointAt(Point centre, double distance, double angle)
        {
            double radians = angle * Math.PI / 180;
            return new Point(centre.X + distance * Math.Sin(radians), centre.Y - distance * Math.Cos(radians));
        }


        //--------------------------------------------------
        // Private Constant Data
        //--------------------------------------------------

        private const double CentreRatio = 1.0 / 3;
        private const double WedgeAngle = 360.0 / 16;

    }
}
