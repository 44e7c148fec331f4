namespace PdfCenter.UI.View.Modal.Prompt
{
    /// <summary>
    /// Answer of a prompt with two options and an optional cancel button.
    /// </summary>
    public enum CustomOptionPromptResult
    {
        Cancel,
        OptionOne,
        OptionTwo
    }
}
