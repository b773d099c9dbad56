namespace docx_text_to_table
{
    /// <summary>
    /// Interface Iplugin
    /// </summary>
    public interface Iplugin
    {
        /// <summary>
        /// Settable name of the function a plug-in performs, telling plug-ins apart.
        /// </summary>
        string Function { get; set; }

    }
}
