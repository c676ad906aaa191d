/*
 * Builds a name-to-method table once, the first time Instance is read, by scanning the assembly of
 * CommandProvider for concrete subclasses and their public instance methods that carry
 * CommandAttribute. ExecuteCommand splits the line, looks up the name, checks the argument count,
 * converts each argument, then creates a provider and invokes the method on it. Errors and the
 * commands' own output both go through Println and Print to OnPrint, and nothing appears when no
 * one subscribes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The debug console's commands: every method marked [Command] on a CommandProvider class, by its
/// method name. A command line is the name and its arguments separated by spaces; the arguments
/// are converted to the method's parameter types. What the commands print goes to OnPrint.
/// </summary>
public class ConsoleService
{
    private static ConsoleService mInstance;
    private Dictionary<string, CommandInfo> mCommands = new Dictionary<string, CommandInfo>();

    public event Action<LogLevel, string> OnPrint;

    public static ConsoleService Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ConsoleService();
            }
            return mInstance;
        }
    }

    private ConsoleService()
    {
        foreach (Type type in typeof(CommandProvider).Assembly.GetTypes())
        {
            if (!type.IsSubclassOf(typeof(CommandProvider)) || type.IsAbstract)
            {
                continue;
            }
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (method.IsDefined(typeof(CommandAttribute), true))
                {
                    CommandInfo info = new CommandInfo();
                    info.name = method.Name;
                    info.methodInfo = method;
                    info.providerType = type;
                    // Keyed by method name alone, so a second method of the same name, in another
                    // provider or as an overload, overwrites the earlier entry.
                    mCommands[method.Name] = info;
                }
            }
        }
    }

    public void ExecuteCommand(string text)
    {
        string[] parts = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        CommandInfo info;
        if (parts.Length == 0 || !mCommands.TryGetValue(parts[0], out info))
        {
            Println(LogLevel.Error, "Unknown command: " + (parts.Length > 0 ? parts[0] : text));
            return;
        }
        ParameterInfo[] parameters = info.methodInfo.GetParameters();
        // The count must match exactly, so a two-parameter command typed with one argument is
        // rejected.
        if (parts.Length - 1 != parameters.Length)
        {
            Println(LogLevel.Error, string.Format("{0} takes {1} argument(s)", info.name, parameters.Length));
            return;
        }
        try
        {
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // A text that cannot become the parameter type, such as letters for an int, throws
                // here and is reported by the catch below.
                args[i] = Convert.ChangeType(parts[i + 1], parameters[i].ParameterType);
            }
            // Each command gets a new provider, so no provider state lasts between commands;
            // consoleService is set before Invoke so the command can print.
            CommandProvider provider = (CommandProvider)Activator.CreateInstance(info.providerType);
            provider.consoleService = this;
            info.methodInfo.Invoke(provider, args);
        }
        catch (Exception e)
        {
            // Invoke wraps the command's own exceptions in TargetInvocationException, so the inner
            // message is shown; conversion errors have no inner exception and show their own.
            Println(LogLevel.Error, (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// The command names that begin with the text typed so far, in order.
    /// </summary>
    public List<string> Prompt(string text)
    {
        List<string> result = new List<string>();
        foreach (string name in mCommands.Keys)
        {
            // Ordinal prefix match, so an empty text matches every command.
            if (name.StartsWith(text, StringComparison.Ordinal))
            {
                result.Add(name);
            }
        }
        result.Sort(StringComparer.Ordinal);
        return result;
    }

    public void Print(LogLevel level, string text)
    {
        if (OnPrint != null)
        {
            OnPrint(level, text);
        }
    }

    public void Println(LogLevel level, string text)
    {
        Print(level, text + "\n");
    }
}
