namespace UniPie
{
    /// <summary>
    /// What one slice of a PieMenu stands for; PieMenu.SliceDefinitions holds one per slice.
    /// </summary>
    public class SliceDefinition
    {
        // Outside preview, only a slice whose definition is enabled can be selected.
        public bool IsEnabled { get; set; }
    }
}
