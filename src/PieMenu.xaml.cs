/*
 * Code-behind for a pie-shaped control of 17 PieSlice children that keeps a selected index and its
 * matching SliceDefinition in step with the slices. The constructor subscribes to each slice's
 * PropertyChanged. When a slice's IsSelected changes, HandleSlicePropertyChanged reads an index
 * from the digits in that slice's name and sets SelectedSliceIndex. The setters and change
 * callbacks of the four properties all route through HandlePropertyChanged, which raises
 * PropertyChanged and then turns the index into SelectedSliceDefinition. PreviewMode changes the
 * selection rules, and the two public update methods refresh slice visual states on demand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

namespace UniPie
{
    /// <summary>
    /// PieMenu.xaml 的分部类视图代码
    /// </summary>
    public partial class PieMenu : UserControl, INotifyPropertyChanged
    {
        public PieMenu()
        {
            // The PieContainer children exist only after InitializeComponent has built the XAML,
            // so the slice subscriptions below must come after this call.
            InitializeComponent();

            // Hear each slice, so that its selection reaches SelectedSliceIndex.
            for (int i = 0; i < NumberOfSlices; i++)
            {
                ((PieSlice)PieContainer.Children[i]).PropertyChanged += HandleSlicePropertyChanged;
            }
        }

        //SliceDefinitions
        public static readonly DependencyProperty SliceDefinitionsProperty =
            DependencyProperty.Register("SliceDefinitions", typeof(ObservableCollection<SliceDefinition>), typeof(PieMenu),
        new UIPropertyMetadata(SliceDefinitionsChanged));
        /// <summary>
        /// Bindable list of slice definitions. SelectedSliceIndex is used directly as an index into
        /// it, so it is expected to hold an entry for every slice index that can be selected.
        /// </summary>
        [Category("Common")]
        public ObservableCollection<SliceDefinition> SliceDefinitions
        {
            get
            {
                return (ObservableCollection<SliceDefinition>)this.GetValue(SliceDefinitionsProperty);
            }
            set
            {
                this.SetValue(SliceDefinitionsProperty, value);
                this.HandlePropertyChanged("SliceDefinitions");
            }
        }
        /// <summary>
        /// Dependency-property callback shared in shape by all four properties.
        /// e.Property.ToString() yields the registered property name, so the switch cases in
        /// HandlePropertyChanged match it.
        /// </summary>
        private static void SliceDefinitionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Continue only if d is a PieMenu.
            PieMenu pie_menu = d as PieMenu;
            if (null != pie_menu)
            {
                pie_menu.HandlePropertyChanged(e.Property.ToString());
            }
        }
        //SelectedSliceIndex
        public static readonly DependencyProperty SelectedSliceIndexProperty =
            DependencyProperty.Register("SelectedSliceIndex", typeof(int), typeof(PieMenu),
            new UIPropertyMetadata(SelectedSliceIndexChanged));
        [Category("Common")]
        public int SelectedSliceIndex
        {
            get
            {
                return (int)this.GetValue(SelectedSliceIndexProperty);
            }
            set
            {
                // Setting an equal value returns early, so nothing is raised and the definition
                // lookup in HandlePropertyChanged does not run again.
                if (value != this.SelectedSliceIndex)
                {
                    this.SetValue(SelectedSliceIndexProperty, value);
                    this.HandlePropertyChanged("SelectedSliceIndex");
                }
            }
        }
        private static void SelectedSliceIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Continue only if d is a PieMenu.
            PieMenu pie_menu = d as PieMenu;
            if (null != pie_menu)
            {
                pie_menu.HandlePropertyChanged(e.Property.ToString());
            }
        }
        //SelectedSliceDefinition
        public static readonly DependencyProperty SelectedSliceDefinitionProperty =
            DependencyProperty.Register("SelectedSliceDefinition", typeof(SliceDefinition), typeof(PieMenu),
            new UIPropertyMetadata(SelectedSliceDefinitionChanged));
        [Category("Common")]
        public SliceDefinition SelectedSliceDefinition
        {
            get
            {
                return (SliceDefinition)this.GetValue(SelectedSliceDefinitionProperty);
            }
            set
            {
                if (value != SelectedSliceDefinition)
                {
                    this.SetValue(SelectedSliceDefinitionProperty, value);
                    this.HandlePropertyChanged("SelectedSliceDefinition");
                }

            }
        }

        private static void SelectedSliceDefinitionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Continue only if d is a PieMenu.
            PieMenu pie_menu = d as PieMenu;
            if (null != pie_menu)
            {
                pie_menu.HandlePropertyChanged(e.Property.ToString());
            }
        }

        //PreviewMode
        public static readonly DependencyProperty PreviewModeProperty =
            DependencyProperty.Register("PreviewMode", typeof(bool), typeof(PieMenu),
            new UIPropertyMetadata(PreviewModeChanged));
        /// <summary>
        /// When set to true, HandlePropertyChanged selects slice 1 straight away. It also decides
        /// which branch of HandleSlicePropertyChanged applies to every later selection.
        /// </summary>
        [Category("Common")]
        public bool PreviewMode
        {
            get
            {
                return (bool)this.GetValue(PreviewModeProperty);
            }
            set
            {
                if (value != PreviewMode)
                {
                    this.SetValue(PreviewModeProperty, value);
                    this.HandlePropertyChanged("PreviewMode");
                }
            }
        }
        private static void PreviewModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Continue only if d is a PieMenu.
            PieMenu pie_menu = d as PieMenu;
            if (null != pie_menu)
            {
                pie_menu.HandlePropertyChanged(e.Property.ToString());
            }
        }

        // INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged first and then applies side effects for some property names.
        /// Names without a case, such as SliceDefinitions, only raise the event.
        /// </summary>
        public void HandlePropertyChanged(string property)
        {
            if (null != PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }

            switch (property)
            {
                case "PreviewMode":
                    if (PreviewMode)
                    {
                        // Children[1] is the slice with index 1. Setting its IsSelected goes
                        // through the slice's own change notification, which is how a preview
                        // selection starts.
                        PieSlice slice = (PieSlice)PieContainer.Children[1];
                        if (slice != null)
                        {
                            slice.IsSelected = true;
                        }
                        else
                        {
                            Log.i("PieMenu.PieContainer.Children[1] is not a PieSlice!");
                        }
                    }
                    break;
                case "SelectedSliceIndex":
                    // Index -1 means no slice is selected. The definition is cleared so that it
                    // cannot point at a stale entry.
                    if (SelectedSliceIndex == -1)
                    {
                        SelectedSliceDefinition = null;
                    }
                    else
                    {
                        if (SliceDefinitions != null)
                        {
                            // Example: index 3 picks SliceDefinitions[3]. Setting the definition
                            // calls HandlePropertyChanged again, but the "SelectedSliceDefinition"
                            // case does nothing, so the recursion stops there.
                            SelectedSliceDefinition = this.SliceDefinitions[SelectedSliceIndex];
                        }
                        else
                        {
                            SelectedSliceDefinition = null;
                        }
                    }
                    break;
                case "SelectedSliceDefinition":
                    break;
            }
        }

        //Handle dependency property OnChanged events.
        private void HandleDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        //Handle dependency property OnChanged events.
        private void HandleIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // GoToState is called with useTransitions false, so the control jumps to the "Default"
            // or "Disabled" state without animating.
            if (this.IsEnabled)
            {
                VisualStateManager.GoToState(this, "Default", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "Disabled", false);
            }
        }

        //Handle PieSlice PropertyChanged events.
        private void HandleSlicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PieSlice slice = sender as PieSlice;

            switch (e.PropertyName)
            {
                case "IsSelected":
                    if (PreviewMode)
                    {
                        if (slice.IsSelected)
                        {
                            // Splitting on runs of non-digits isolates the number in the slice's
                            // name. For example, "Slice12" splits into "" and "12", so element 1
                            // gives index 12. A name with no digits yields an empty element 1, and
                            // the index is left unchanged.
                            string[] split_name = Regex.Split(slice.Name, @"\D+");
                            if (!string.IsNullOrEmpty(split_name[1]))
                            {
                                // The old index is saved before it is overwritten so that the
                                // slice that was selected before can be found and deselected
                                // below.
                                this.PreviousSelectedSliceIndex = this.SelectedSliceIndex;
                                SelectedSliceIndex = int.Parse(split_name[1]);
                            }

                            // In preview, only one slice stays selected. The earlier slice is
                            // switched off unless nothing was selected before (-1) or the same
                            // slice was chosen again. Deselecting it comes back into this handler
                            // with IsSelected false, and in preview mode that does nothing.
                            if (this.PreviousSelectedSliceIndex != -1 && this.PreviousSelectedSliceIndex != this.SelectedSliceIndex)
                            {
                                // PreviousSelectedSliceIndex is used directly as a child position,
                                // which relies on slice n being stored at Children[n].
                                PieSlice previousSlice = (PieSlice)PieContainer.Children[this.PreviousSelectedSliceIndex];
                                if (previousSlice != null)
                                {
                                    previousSlice.IsSelected = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside preview, a slice counts as selected only while its definition is
                        // enabled. Any deselection, or selecting a disabled slice, clears the
                        // index to -1. A slice with no definition counts as disabled.
                        if (slice.IsSelected && slice.Definition != null && slice.Definition.IsEnabled)
                        {
                            string[] split_name = Regex.Split(slice.Name, @"\D+");
                            if (!string.IsNullOrEmpty(split_name[1]))
                            {
                                // Unlike the preview branch, PreviousSelectedSliceIndex is not
                                // updated here. Outside preview, deselection goes through the else
                                // branch that resets the index to -1.
                                SelectedSliceIndex = int.Parse(split_name[1]);
                            }
                        }
                        else
                        {
                            SelectedSliceIndex = -1;
                        }
                    }
                    break;
                case "Definition":
                    break;
            }
        }

        /// <summary>
        /// Force update selectedslicedefinition , show in preview
        /// </summary>
        public void UpdateSelectedSliceDefinition()
        {
            // Has an effect only in PreviewMode. Outside preview the call does nothing.
            if (PreviewMode)
            {
                if (this.SliceDefinitions != null)
                {
                    // Index -1 leaves the definition as it was.
                    if (SelectedSliceIndex >= 0)
                        SelectedSliceDefinition = this.SliceDefinitions[SelectedSliceIndex];
                }

                // The definition setter ignores the same object, so an edited definition at the
                // same index raises nothing. The slice's visual states are refreshed directly
                // instead. Index -1 has no slice to refresh.
                PieSlice selectedSlice = SelectedSliceIndex >= 0 ? (PieSlice)PieContainer.Children[SelectedSliceIndex] : null;
                if (selectedSlice != null)
                {
                    selectedSlice.UpdateVisualStates();
                }
            }
        }
        /// <summary>
        /// Force update visual states of pie slices, show in preview
        /// </summary>
        public void UpdateAllSliceVisualStates()
        {
            // Refreshes the visual states of every slice. In preview this makes changes to
            // definitions show even when no property-change event fires.
            PieSlice slice;
            // Stopping before 17 skips the ellipse path.
            for (int i = 0; i < NumberOfSlices; i++)
            {
                slice = (PieSlice)PieContainer.Children[i];
                if (slice != null)
                {
                    slice.UpdateVisualStates();
                }
            }
        }


        //--------------------------------------------------
        // Private Constant Data
        //--------------------------------------------------

        private const int NumberOfSlices = 17;

        //--------------------------------------------------
        // Private Data
        //--------------------------------------------------

        private int PreviousSelectedSliceIndex = -1;

    }
}
