/// <summary>
/// Base for command classes, forwarding Print and Println to consoleService, which must be assigned
/// first.
/// </summary>
public abstract class CommandProvider
{
    public ConsoleService consoleService;

    public void Print(LogLevel level, string text)
    {
        consoleService.Print(level, text);
    }

    public void Println(LogLevel level, string text)
    {
        consoleService.Println(level, text);
    }
}
