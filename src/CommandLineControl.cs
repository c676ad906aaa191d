/*
 * In-game console overlay. Output from the console service is appended to a capped text buffer
 * shown in the output field, submitted input is run as a command, and Tab completes or lists
 * command names. Awake checks the references, subscribes to the service and picks the mobile or
 * desktop settings. Update toggles the console with the back-quote key and handles Tab while it is
 * shown. A missing reference sets DISABLE, which makes Write, Show and Hide return at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using GameCore;
using ResourceLoad;

public class CommandLineControl : View
{
    public static CommandLineControl Instance;

    public UIWidget content;
    public UIInput output;
    public UIInput input;
    public UIButton inputButton;
    public UIButton closeButton;

    // Desktop Platform Setting
    bool USE_INPUT_BUTTON = false;
    bool AUTO_SELECTE = true;
    bool USE_CLOSE_BUTTON = false;

    bool DISABLE = false;

    StringBuilder sb = new StringBuilder();

    bool shown = false;

    /// <summary>
    /// Result of the last Tab completion; a second Tab within the timeout lists it.
    /// </summary>
    List<string> lastProptResult;
    float lastTabTime = 0.0f;
    /// <summary>
    /// Seconds after a Tab in which another Tab counts as a double tap.
    /// </summary>
    float DOUBLE_TAB_TIME_OUT = 0.5f;
    bool waitDoubleTab = false;

    void Awake()
    {
        if (null == content || null == output || null == input || null == inputButton || null == closeButton)
        {
            Debug.LogError("[CommandLineControl] Unity Seriazation Object Losee!!!");
            DISABLE = true;
            return;
        }

        Instance = this;

        input.selectAllTextOnFocus = false;

        ConsoleService.Instance.OnPrint += OnConsoleServiceOutput;

        content.gameObject.SetActive(false);

        // On Android and iOS the input and close buttons are shown and focus is not grabbed on
        // show; other platforms do the reverse.
        if (RuntimePlatform.Android == Application.platform || RuntimePlatform.IPhonePlayer == Application.platform)
        {
            USE_INPUT_BUTTON = true;
            AUTO_SELECTE = false;
            USE_CLOSE_BUTTON = true;
        }
        else
        {
            USE_INPUT_BUTTON = false;
            AUTO_SELECTE = true;
            USE_CLOSE_BUTTON = false;
        }
    }

    void Start()
    {
        if (DISABLE)
        {
            return;
        }

        inputButton.gameObject.SetActive(USE_INPUT_BUTTON);
        closeButton.gameObject.SetActive(USE_CLOSE_BUTTON);
    }

    public override bool isGlobal
    {
        get
        {
            return true;
        }
    }

    public void WriteLine(LogLevel level, string str)
    {
        Write(level, str + "\n");
    }

    public void Write(LogLevel level, string str)
    {
        if (DISABLE)
        {
            return;
        }

        switch (level)
        {
            case LogLevel.Error:
                // Wraps the text in NGUI color tags, red for Error and green for Debug; other
                // levels stay plain, and supportEncoding makes the label render the tags.
                str = "[FF0000]" + str + "[-]";
                break;
            case LogLevel.Debug:
                str = "[00FF00]" + str + "[-]";
                break;
        }

        output.GetComponent<UILabel> ().supportEncoding = true;
        
        sb.Append(str);

        // Keeps only the last 1100 characters: with 1150 buffered, the first 50 are removed.
        if(sb.Length > 1100)
        {
            int lenDel = sb.Length - 1100;
            sb.Remove(0, lenDel);
        }

        output.value = sb.ToString ();
    }

    void Show()
    {
        if (DISABLE)
        {
            return;
        }

        shown = true;
        content.gameObject.SetActive(true);

        if (AUTO_SELECTE)
        {
            input.isSelected = true;
        }
    }

    void Hide()
    {
        if (DISABLE)
        {
            return;
        }

        shown = false;
        content.gameObject.SetActive(false);
        input.isSelected = false;
    }

    public void SwitchVisible()
    {
        if (shown)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void OnSubmit()
    {
        string content = input.value;
        
        input.value = string.Empty;
        // Newlines are stripped, and input that is empty afterwards runs nothing.
        content = content.Replace("\n", string.Empty);

        if (!string.IsNullOrEmpty(content))
        {
            OnCommand(content);
        }
    }

    void OnCommand(string text)
    {
        // "clean" is handled locally and never reaches the console service.
        if (text == "clean")
        {
            sb.Length = 0;
            output.value = string.Empty;
        }
        else
        {
            ConsoleService.Instance.ExecuteCommand(text);
        }
    }

    void OnPrompt()
    {
        string text = input.value;

        lastProptResult = ConsoleService.Instance.Prompt(text);

        if (lastProptResult.Count == 0)
        {
            return;
        } // !if (lastProptResult.Count == 0)

        // Finds the longest prefix shared by all candidates and puts it in the input with the
        // cursor at the end; "help" and "hello" give "hel", and a single candidate is filled in
        // whole.
        int minLength = 0;
        for(; minLength < lastProptResult[0].Length; ++minLength)
        {
            char ch = lastProptResult[0][minLength];

            foreach (string prompt in lastProptResult)
            {
                if (minLength >= prompt.Length || prompt[minLength] != ch)
                {
                    goto Complete;
                } // !if (prompt[minLength] != ch)
            }
        }

    Complete:

        string finalName = lastProptResult[0].Substring(0, minLength);
        input.value = finalName;
        input.cursorPosition = input.value.Length;
    }

    void OnDoublePrompt()
    {
        if (lastProptResult.Count == 0)
        {
            return;
        }

        // Prints the candidates five per line, with every fifth one ending its line. After the
        // loop i equals the count, so a newline is added only for an incomplete last line: 7
        // candidates get one, 10 do not.
        int i = 1;
        foreach (string prompt in lastProptResult)
        {
            if (i % 5 != 0)
            {
                Write(LogLevel.Info, prompt + " ");
            }
            else
            {
                WriteLine(LogLevel.Info, prompt);
            }

            ++i;
        }

        --i;
        if (i % 5 != 0)
        {
            WriteLine(LogLevel.Info, string.Empty);
        }

    }

    void OnConsoleServiceOutput(LogLevel level, string text)
    {
        Write(level, text);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            SwitchVisible();
        }

        if (shown)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // The first Tab completes and opens the double-tap window; a second Tab inside it
                // lists the candidates and closes the window.
                if (!waitDoubleTab)
                {
                    OnPrompt();

                    lastTabTime = Time.time;
                    waitDoubleTab = true;
                }
                else
                {
                    OnDoublePrompt();

                    waitDoubleTab = false;
                }
            }

            // Checked every frame while shown, so the window lapses 0.5 s after the last Tab.
            if (Time.time - lastTabTime > DOUBLE_TAB_TIME_OUT)
            {
                waitDoubleTab = false;
            }
        }
    }

    public void OnInputButton()
    {
        input.isSelected = true;
    }

    public void OnCloseButton()
    {
        Hide();
    }
}
