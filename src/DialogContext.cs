/// <summary>
/// Data handed to a dialog before it is shown; from names where the dialog was opened.
/// </summary>
public class DialogContext
{
    private readonly string from;

    public DialogContext(string from)
    {
        this.from = from;
    }
}
