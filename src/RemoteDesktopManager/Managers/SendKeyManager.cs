/*
 * Turns macro text into keystrokes or a terminal script for an optional connection. Send first
 * expands the credential and macro-password placeholders, then custom variables. If the connection
 * supports terminal scripts, the whole text goes to DaldevelTerminalManager as one macro.
 * Otherwise SplitCommandsByWindowTag, SplitCommands (with ReadBrace, ReadParenthese and
 * TrimFalseCommand) and SplitCommandsUsingSendKeys tokenize it into a command array, which
 * ProcessCommandExternal or ProcessCommand then play back in order. Simulator-based keys (text
 * entry, Enter, Tab, Ctrl+Alt+Del) all share the one keyboard simulator held in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SendKeyManager
    {
        /// <summary>
        /// Resolved from ServiceContainer during static initialization, so every caller of this
        /// class shares the same simulator instance.
        /// </summary>
        private static readonly BaseKeyboardSimulator keyboardSimulator = ServiceContainer.Resolve<BaseKeyboardSimulator>();

        public static BaseKeyboardSimulator KeyboardSimulator => keyboardSimulator;

        public static void Send(string sequence)
        {
            // Defaults are 300 ms for each {DELAY}, 50 ms after most commands, no connection and
            // no password. So $PASSWORD$ is not substituted here, and where WindowManager is
            // supported the commands run through ProcessCommandExternal.
            Send(sequence, 300, 50, null, false);
        }

        /// <summary>
        /// delay is the pause for each {DELAY} command and is also passed as the terminal script
        /// delay; commandDelay is the pause after most keystroke commands. A null or empty sequence
        /// does nothing.
        /// </summary>
        public static void Send(string sequence, int delay, int commandDelay, Connection connection, bool includePassword)
        {
            if (string.IsNullOrEmpty(sequence)) return;
                
            // A VNCSSH connection is switched in place by SubMode 1, 2 or 3 to SSHShellTelnet,
            // SSHShellRSHell or SSHShell, with a terminal built from its Putty settings. The
            // passed Connection stays changed after the call; any other SubMode leaves it as
            // VNCSSH.
            if (connection != null && connection.ConnectionType == ConnectionType.VNCSSH)
            {
                switch (connection.SubMode)
                {
                    case 1:
                        connection.ConnectionType = ConnectionType.SSHShellTelnet;
                        connection.Terminal = connection.Putty.ToTerminalConnection();
                        break;
                    case 2:
                        connection.ConnectionType = ConnectionType.SSHShellRSHell;
                        connection.Terminal = connection.Putty.ToTerminalConnection();
                        break;
                    case 3:
                        connection.ConnectionType = ConnectionType.SSHShell;
                        connection.Terminal = connection.Putty.ToTerminalConnection();
                        break;
                }
            }

            // Checked after the conversion above, so a converted connection can take the terminal
            // path; the result also decides whether passwords get brace escaping.
            bool isTerminalScriptSupported = DaldevelTerminalManager.IsTerminalScriptSupported(connection);
            
            // Starts non-null, so the ConnectionManager fallbacks below are used only when
            // GetCredentialResolved returns null. With no connection, this default-constructed
            // instance supplies the values.
            CredentialInfo credentials = new CredentialInfo();
            if (connection != null)
            {
                if (sequence.Contains("$USERNAME$") || sequence.Contains("$DOMAIN$") || sequence.Contains("$PASSWORD$"))
                {
                    // Resolved only when one of the three credential placeholders appears, so
                    // sequences without them skip the lookup.
                    credentials = CredentialTypeManager.GetCredentialResolved(connection, connection.CredentialConnectionID);
                }
            }
            
            if (sequence.Contains("$USERNAME$"))
            {
                var userName = credentials != null ? credentials.UserName : ConnectionManager.ExtractUserName(connection, false);
                sequence = sequence.Replace("$USERNAME$", userName);
            }

            if (sequence.Contains("$DOMAIN$"))
            {
                var domain = credentials != null ? credentials.Domain : ConnectionManager.ExtractDomain(connection, false);
                sequence = sequence.Replace("$DOMAIN$", domain);
            }

            // Substituted only when includePassword is set; otherwise the placeholder is left in
            // the text for the later steps.
            if (includePassword && sequence.Contains("$PASSWORD$"))
            {
                var password = credentials != null ? credentials.Password : ConnectionManager.ExtractPassword(connection, CredentialResolveMode.PasswordForMouseAndKeyboard, false);
                // Typed as keys, its "%", "(" and ")" are escaped; a terminal takes it as written.
                sequence = sequence.Replace("$PASSWORD$", isTerminalScriptSupported ? password : ReplacePasswordChars(password));
            }
            
            // Needs a connection: the value comes from its events settings and is escaped the same
            // way as $PASSWORD$ when typed as keys.
            if(sequence.Contains("$MACRO_PASSWORD$") && connection != null)
            {
                var clearPass = connection.Events.AfterConnectionTypingMacroPassword;
                sequence = sequence.Replace("$MACRO_PASSWORD$", isTerminalScriptSupported ? clearPass : ReplacePasswordChars(clearPass));
            }

            // Runs after the built-in placeholders, so their values are already in the text when
            // custom variables are expanded.
            sequence = VariableManager.ReplaceVariables(sequence, connection, 0, includePassword);

            if (isTerminalScriptSupported)
            {
                // The whole expanded sequence goes as a single macro; commandDelay and the
                // tokenizing below are not used on this path.
                DaldevelTerminalManager.ExecuteTerminalScript(connection, new[] { new TerminalMacro(sequence, string.Empty) }, delay, null);
            }
            else
            {
				// A "{" with no "}" anywhere becomes "{{}", the literal-brace form that ReadBrace
				// keeps whole and TrimFalseCommand reduces to "{". For example, "a{b" becomes
				// "a{{}b" and tokenizes to "a", "{", "b".
				if (sequence.Contains("{") && !sequence.Contains("}"))
					sequence = sequence.Replace("{", "{{}");

                // Window tags must stay whole, so they are cut out before tokenizing. For example,
                // "ab{WINDOW:Notepad}cd" gives "ab", "{WINDOW:Notepad}", "cd", and only "ab" and
                // "cd" go through SplitCommands.
                var commandsTemp = SplitCommandsByWindowTag(sequence);

                var commandsBefore = new List<string>();
                foreach (var commad in commandsTemp)
                {
                    if(commad.ToUpperInvariant().Contains("{WINDOW:"))
                        commandsBefore.Add(commad);
                    else
                        commandsBefore.AddRange(SplitCommands(commad));
                }

                string[] commands = commandsBefore.ToArray();

                // Only when some command holds {SENDKEYS} are the fragments between it and
                // {ENDSENDKEYS} joined back into one command.
                if (commands.Any(s => s.ToUpperInvariant().Contains("{SENDKEYS}")))
                {
                    commands = SplitCommandsUsingSendKeys(commands);
                }

                // The command loop, including its Thread.Sleep pauses, runs in the delegate given
                // to ExecuteInBackground; each key action inside it is passed to
                // ThreadManager.Invoke.
                ThreadManager.ExecuteInBackground(delegate
                {
                    if (WindowManager.IsSupported())
                    {
                        // Without a connection, keys go through WindowManager's SendKey and
                        // SendText; with one, they go through the keyboard simulator and SendKeys.
                        if (connection == null)
                        {
                            ProcessCommandExternal(delay, commandDelay, commands);
                        }
                        else
                        {
                            ProcessCommand(delay, commandDelay, commands);
                        }
                    }
                    else if (connection == null)
                    {
                        // Reached only when WindowManager is unsupported and there is no
                        // connection: nothing is typed, and the error names the helper tool it
                        // could not find.
                        ThreadManager.Invoke(delegate
                        {
                            UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, "xdotool"));
                        });
                    }
                    else
                    {

                        // With a connection, the simulator path runs even when WindowManager
                        // reports no support.
                        ProcessCommand(delay, commandDelay, commands);
                    }
                });
            }
        }

        public static void SendClipboard()
        {
            // Null clipboard text does nothing; text longer than 200 characters is typed only
            // after the user answers Yes.
            string text = ClipboardManager.GetText(ClipboardManager.Selection.CLIPBOARD);

            if (text == null)
            {
                return;
            }

            if (text.Length > 200)
            {
                if (UIService.ShowYesNoWarningMessage(Properties.MsgResources.TheLengthOfTheTextYoureAboutToTypeMightCausePerformanceIssuesDoYouWantToContinue) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
            }

            KeyboardSimulator.SimulateTextEntry(text);
        }

        public static void SendCtrlAltDelete()
        {
            // Sends left Control and left Alt (LMENU) as modifiers around Delete through the
            // shared simulator.
            KeyboardSimulator.ModifiedKeyStroke(new[]{
                                        VirtualKeyCode.LCONTROL,
                                        VirtualKeyCode.LMENU
                                    },
                                    VirtualKeyCode.DELETE);
        }

        /// <summary>
        /// Expands the same placeholders as Send, but in each TerminalMacro's Macro property, so
        /// the objects in the passed array are changed; the whole array then runs as one script.
        /// There is no brace escaping, no resolved CredentialInfo, and the user name and domain are
        /// extracted with the flag set to true.
        /// </summary>
        public static void SendToTerminal(TerminalMacro[] terminalMacros, int delay, Connection connection, bool includePassword, IBaseEmbeddedView embeddedView = null)
        {
            foreach (var code in terminalMacros)
            {
                if (code.Macro.Contains("$USERNAME$"))
                {
                    var userName = ConnectionManager.ExtractUserName(connection, true);
                    code.Macro = code.Macro.Replace("$USERNAME$", userName);
                }
            

                if (code.Macro.Contains("$DOMAIN$"))
                {
                    var domain = ConnectionManager.ExtractDomain(connection, true);
                    code.Macro = code.Macro.Replace("$DOMAIN$", domain);
                }
                

                // The password is substituted only with includePassword; it is taken in
                // PasswordForKeyboard mode rather than the mouse-and-keyboard mode Send uses.
                if (includePassword && code.Macro.Contains("$PASSWORD$"))
                {
                    var password = ConnectionManager.ExtractPassword(connection, CredentialResolveMode.PasswordForKeyboard, false);
                    code.Macro = code.Macro.Replace("$PASSWORD$", password);
                }

                if (code.Macro.Contains("$MACRO_PASSWORD$") && connection != null)
                {
                    var clearPass = connection.Events.AfterConnectionTypingMacroPassword;
                    code.Macro = code.Macro.Replace("$MACRO_PASSWORD$", clearPass);   
                }


                code.Macro = VariableManager.ReplaceVariables(code.Macro, connection, 0, includePassword);
            }
            DaldevelTerminalManager.ExecuteTerminalScript(connection, terminalMacros, delay, embeddedView);
        }

        /// <summary>
        /// With an empty modifier list and an empty command, FillModifier adds nothing, so a plain
        /// Return is pressed.
        /// </summary>
        public static void SendEnter()
        {
            SendEnter(new List<VirtualKeyCode>(), string.Empty);
        }

        /// <summary>
        /// Plays commands in order. The first exception stops the remaining commands, is logged,
        /// and is shown as an error: with the full exception text at Normal debug level, otherwise
        /// only its message.
        /// </summary>
        private static void ProcessCommandExternal(int delay, int commandDelay, IEnumerable<string> commands)
        {
            try
            {
                foreach (string command in commands)
                {
                    string commandValue = command;
                    // {DELAY} anywhere in a command consumes the whole command; it only sleeps for
                    // delay.
                    if (command.ToUpperInvariant().Contains("{DELAY}"))
                    {
                        Thread.Sleep(delay);
                        continue;
                    }

                    // Each {TAB}, in any letter case, becomes a tab character in commandValue,
                    // e.g. "a{tab}b" becomes "a\tb". The checks below still test the unmodified
                    // command.
                    while (commandValue.ToUpperInvariant().Contains("{TAB}"))
                    {
                        int index = commandValue.ToUpperInvariant().IndexOf("{TAB}", StringComparison.Ordinal);
                        commandValue = commandValue.Remove(index, "{TAB}".Length).Insert(index, "\t");
                    }

                    // The tags are tested in this order and only the first match acts, so a
                    // command containing several tags is handled by the earliest branch.
                    if (command.ToUpperInvariant().Contains("{PREV-WINDOW}") ||
                        command.ToUpperInvariant().Contains("{PRE-WINDOW}"))
                    {
                        SendFocusPreviousWindows();
                        Thread.Sleep(commandDelay);
                    }
                    else if (command.ToUpperInvariant().Contains("{CTRL-ALT-DEL}") ||
                        command.ToUpperInvariant().Contains("{CTRL-ALT-DELETE}"))
                    {
                        ThreadManager.Invoke(delegate
                        {
                            WindowManager.SendKey(new[] { VirtualKeyCode.CONTROL, VirtualKeyCode.MENU, VirtualKeyCode.DELETE }, 100);
                        });
                        Thread.Sleep(commandDelay);
                    }
                    else if (command.ToUpperInvariant().Contains("{WINDOW:"))
                    {
                        ThreadManager.Invoke(delegate
                        {
                            SendFindWindow(commandValue);
                        });
                        Thread.Sleep(commandDelay);
                    }
                    else if (command.ToUpperInvariant().Contains("{ENTER}"))
                    {
                        // Only Return is sent for a command containing {ENTER}, and no
                        // commandDelay follows it.
                        ThreadManager.Invoke(delegate
                        {
                            WindowManager.SendKey(new[] { VirtualKeyCode.RETURN }, 100);
                        });
                    }
                    else
                    {
                        ThreadManager.Invoke(delegate
                        {
                            WindowManager.SendText(commandValue);
                        });
                        // Whitespace-only text, such as the " " and "\t" commands from
                        // SplitCommands, is sent with no pause after it.
                        if (!string.IsNullOrEmpty(commandValue.Trim()))
                        {
                            Thread.Sleep(commandDelay);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ThreadManager.Invoke(delegate
                {
                    LogManager.LogDebug(ex, nothrow: true);

                    if (OptionManager.Options.IsDebugLevel(DebugLevel.Normal))
                    {
                        UIService.ShowErrorMessage(Properties.MsgResources.UnableToExecuteTheMacroCrLfCrLf + ex?.ToString());
                    }
                    else
                    {
                        UIService.ShowErrorMessage(Properties.MsgResources.UnableToExecuteTheMacroCrLfCrLf + ex.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Same loop order and error reporting as ProcessCommandExternal, but keys go through the
        /// keyboard simulator and SendKeys. Here {TAB} is not rewritten into a tab character; it
        /// reaches SendTab as its own command.
        /// </summary>
        private static void ProcessCommand(int delay, int commandDelay, IEnumerable<string> commands)
        {
            try
            {
                foreach (string command in commands)
                {
                    string commandValue = command;
                    if (command.ToUpperInvariant().Contains("{DELAY}"))
                    {
                        Thread.Sleep(delay);
                    }
                    else if (command.ToUpperInvariant().Contains("{PREV-WINDOW}") ||
                        command.ToUpperInvariant().Contains("{PRE-WINDOW}"))
                    {
                        // On this path the previous-window tag only pauses; it does not change
                        // focus.
                        Thread.Sleep(commandDelay);
                    }
                    else if (command.ToUpperInvariant().Contains("{CTRL-ALT-DEL}") ||
                        command.ToUpperInvariant().Contains("{CTRL-ALT-DELETE}"))
                    {
                        ThreadManager.Invoke(SendCtrlAltDelete);
                        Thread.Sleep(commandDelay);
                    }
                    else if (command.ToUpperInvariant().Contains("{WINDOW:"))
                    {
                        ThreadManager.Invoke(delegate
                        {
                            SendFindWindow(commandValue);
                        });
                        Thread.Sleep(commandDelay);
                    }
                    else
                    {
                        // A fresh list for each command. SendEnter and SendTab fill it from the
                        // "+", "%" and "^" characters in the command, so "^{ENTER}" from
                        // SplitCommands becomes Ctrl+Return.
                        List<VirtualKeyCode> modifier = new List<VirtualKeyCode>();

                        if (command.ToUpperInvariant().Contains("{ENTER}"))
                        {
                            ThreadManager.Invoke(delegate
                            {
                                SendEnter(modifier, commandValue);
                            });
                        }
                        else if (command.ToUpperInvariant().Contains("{TAB}"))
                        {
                            ThreadManager.Invoke(delegate
                            {
                                SendTab(modifier, commandValue);
                            });
                        }
                        else if (command == "{")
                        {
                            // A lone "{" comes from TrimFalseCommand reducing "{{}"; SendKeys
                            // needs the braced form to type a literal brace.
                            ThreadManager.Invoke(delegate
                            {
                                System.Windows.Forms.SendKeys.Send("{{}");
                            });
                        }
                        else if (command.Contains("{"))
                        {
                            // Any other braced command, such as "+{HOME}" or a joined SENDKEYS
                            // block, is interpreted with SendKeys syntax.
                            ThreadManager.Invoke(delegate
                            {
                                // A {SENDKEYS} block is sent without its tags.
                                System.Windows.Forms.SendKeys.Send(Regex.Replace(commandValue, @"\{(END)?SENDKEYS\}", string.Empty, RegexOptions.IgnoreCase));
                            });
                        }
                        else
                        {
                            // Brace-free text is typed literally by the simulator, so the "%"
                            // recovered from an escaped "{%}" is typed as a percent sign.
                            ThreadManager.Invoke(delegate
                            {
                                keyboardSimulator.SimulateTextEntry(commandValue);
                            });
                            if (!string.IsNullOrEmpty(commandValue.Trim()))
                            {
                                Thread.Sleep(commandDelay);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ThreadManager.Invoke(delegate
                {
                    LogManager.LogDebug(ex, nothrow: true);

                    if (OptionManager.Options.IsDebugLevel(DebugLevel.Normal))
                    {
                        UIService.ShowErrorMessage(Properties.MsgResources.UnableToExecuteTheMacroCrLfCrLf + ex?.ToString());
                    }
                    else
                    {
                        UIService.ShowErrorMessage(Properties.MsgResources.UnableToExecuteTheMacroCrLfCrLf + ex.Message);
                    }
                });
            }
        }

        /// <summary>
        /// The capture group makes Regex.Split keep each tag as its own element, and the lazy match
        /// ends each tag at its first "}". Empty pieces from adjacent tags or tags at either end
        /// are dropped; text without a tag comes back as a single-element array.
        /// </summary>
        private static string[] SplitCommandsByWindowTag(string command)
        {
            if (!command.ToUpperInvariant().Contains("{WINDOW:"))
            {
                return new[] { command };
            }

            return Regex.Split(command, @"({WINDOW:.*?})", RegexOptions.IgnoreCase).Where(str => !string.IsNullOrEmpty(str)).ToArray();
        }

        /// <summary>
        /// Works on already tokenized commands. The part of a command from {SENDKEYS} onward opens
        /// a block, and following commands are appended to it until one ends with {ENDSENDKEYS}.
        /// For example, the inputs "{SENDKEYS}", "^c", "{ENDSENDKEYS}" end up joined as
        /// "{SENDKEYS}^c{ENDSENDKEYS}".
        /// </summary>
        private static string[] SplitCommandsUsingSendKeys(string[] commands)
        {
            var list = new List<string>();
            string previous = string.Empty;

            foreach (string command in commands)
            {
                if (!string.IsNullOrEmpty(previous))
                {
                    previous += command;
                    if (command.ToUpperInvariant().EndsWith("{ENDSENDKEYS}"))
                    {
                        list.Add(previous);
                        previous = null;
                    }
                }
                else if (command.ToUpperInvariant().Contains("{SENDKEYS}"))
                {
                    // The lookahead split keeps {SENDKEYS} at the start of the piece after each
                    // split point. The pieces before the last pass through unchanged, and the last
                    // one opens the block.
                    string[] splittedCommand = Regex.Split(command, @"(?={SENDKEYS})", RegexOptions.IgnoreCase);

                    for (int i = 0; i < splittedCommand.Length; i++)
                    {
                        if (i != splittedCommand.Length - 1)
                        {
                            list.Add(splittedCommand[i]);
                        }
                        else
                        {
                            previous = splittedCommand[i];
                        }
                    }
                }
                else
                {
                    list.Add(command);
                }
            }

            // A block that never finds its closing tag is still emitted as one command at the end.
            if (!string.IsNullOrEmpty(previous))
            {
                list.Add(previous);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Called after a "{" has been consumed: it re-appends the brace and copies the rest of the
        /// group into stringBuilder. The first two characters decide the short forms: "{{}", "{}}"
        /// and any "{x}" stop after three characters. Otherwise it reads up to and including the
        /// closing "}", recursing into nested groups; a ")" or the end of text ends it, and that
        /// ")" is not appended. For example, "{ENTER}" reads E and N, then T, E, R and "}".
        /// </summary>
        private static void ReadBrace(CharReader charReader, StringBuilder stringBuilder)
        {
            stringBuilder.Append('{');

            var char2 = charReader.ReadChar();
            // End of text right after the brace leaves just "{" in the buffer.
            if (char2 == '\0')
            {
                return;
            }

            var char3 = charReader.ReadChar();
            if (char3 == '\0')
            {
                stringBuilder.Append(char2);
                return;
            }

            if (char2 == '{' && char3 == '}')
            {
                stringBuilder.Append("{}");
                return;
            }

            if (char2 == '}' && char3 == '}')
            {
                stringBuilder.Append("}}");
                return;
            }

            if (char3 == '}')
            {
                stringBuilder.Append(char2);
                stringBuilder.Append(char3);
                return;
            }

            stringBuilder.Append(char2);
            stringBuilder.Append(char3);

            while (true)
            {
                char char4 = charReader.ReadChar();

                if (char4 == '\0' || char4 == ')')
                {
                    return;
                }

                if (char4 == '(')
                {
                    ReadParenthese(charReader, stringBuilder);
                }
                else if (char4 == '{')
                {
                    ReadBrace(charReader, stringBuilder);
                }
                else if (char4 == '}')
                {
                    stringBuilder.Append(char4);
                    return;
                }
                else
                {
                    stringBuilder.Append(char4);
                }
            }
        }

        /// <summary>
        /// Called after "(" has been consumed; copies up to the matching ")", recursing into nested
        /// groups. Reaching the end of text or a "}" first throws FormatException. Tokenizing runs
        /// before the background delegate, so that exception leaves SplitCommands and reaches the
        /// caller of Send.
        /// </summary>
        private static void ReadParenthese(CharReader charReader, StringBuilder stringBuilder)
        {
            stringBuilder.Append('(');
            while (true)
            {
                char ch = charReader.ReadChar();

                if (ch == '\0' || ch == '}')
                {
                    throw new System.FormatException();
                }

                if (ch == ')')
                {
                    stringBuilder.Append(ch);
                    return ;
                }

                if (ch == '(')
                {
                    ReadParenthese(charReader, stringBuilder);
                }
                else if (ch == '{')
                {
                    ReadBrace(charReader, stringBuilder);
                }
                else
                {
                    stringBuilder.Append(ch);
                }
            }
        }

        /// <summary>
        /// Scans the text once. Plain characters collect in a buffer, and stray ")" and "}" are
        /// dropped. "+", "^", "%" and "|" stay in the buffer so they prefix the next brace or
        /// parenthesis group. A space or tab is emitted as its own command. For example, "ab
        /// ^{TAB}" yields "ab", " ", "^{TAB}".
        /// </summary>
        private static IEnumerable<string> SplitCommands(string commands)
        {
            if (string.IsNullOrEmpty(commands))
            {
                return new string[0];
            }

            var listTemp = new List<string>();
            var reader = new CharReader(commands);
            var stringBuffer = new StringBuilder();
            while (true)
            {
                var curChar = reader.ReadChar();

                switch(curChar)
                {
                    case '\0':
                        if (stringBuffer.Length > 0)
                        {
                            listTemp.Add(TrimFalseCommand(stringBuffer.ToString()));
                        }
                        return listTemp.ToArray();
                    case ')':
                    case '}':
                        break;
                    case '{':
                    case '(':
                    case '|':
                    case ' ':
                    case '\t':
                    case '%':
                    case '+':
                    case '^':
                        var strCommandOld = stringBuffer.ToString();
                        // A buffer with no modifier or separator holds a finished word, so it is
                        // flushed before the special character is handled. A buffer holding a
                        // modifier is kept, so the group read next is appended to it.
                        if (strCommandOld.IndexOfAny(new[] { '+', '^', '%', '|', ' ', '\t' }) < 0)
                        {
                            if (strCommandOld.Length > 0)
                            {
                                listTemp.Add(TrimFalseCommand(strCommandOld));
                            }

                            stringBuffer.Remove(0, stringBuffer.Length);
                        }

                        if (curChar == '(')
                        {
                            ReadParenthese(reader, stringBuffer);
                            if (stringBuffer.Length > 0)
                            {
                                listTemp.Add(TrimFalseCommand(stringBuffer.ToString()));
                            }

                            stringBuffer.Remove(0, stringBuffer.Length);

                        }
                        else if (curChar == '{')
                        {
                            ReadBrace(reader, stringBuffer);
                            if (stringBuffer.Length > 0)
                            {
                                listTemp.Add(TrimFalseCommand(stringBuffer.ToString()));
                            }

                            stringBuffer.Remove(0, stringBuffer.Length);
                        }
                        else if (curChar == ' ')
                        {
                            // Spaces and tabs become separate one-character commands, which both
                            // command loops send without a pause after them.
                            listTemp.Add(" ");
                            stringBuffer.Remove(0, stringBuffer.Length);                           
                        }
                        else if (curChar == '\t')
                        {
                            listTemp.Add("\t");
                            stringBuffer.Remove(0, stringBuffer.Length);
                        }
                        else
                        {
                            stringBuffer.Append(curChar);
                        }
                        break;
                    default:
                        stringBuffer.Append(curChar);
                        break;
                }
            }
        }

        /// <summary>
        /// Searches the whole command string, so "+^{TAB}" adds Shift and then Control, while a
        /// command with none of the characters adds nothing.
        /// </summary>
        private static void FillModifier(string command, ICollection<VirtualKeyCode> modifier)
        {
            if (command.Contains("+"))
            {
                modifier.Add(VirtualKeyCode.SHIFT);
            }

            if (command.Contains("%"))
            {
                modifier.Add(VirtualKeyCode.MENU);
            }

            if (command.Contains("^"))
            {
                modifier.Add(VirtualKeyCode.CONTROL);
            }
        }

        /// <summary>
        /// Escapes "%", "(" and ")" as "{%}", "{(}" and "{)}". ReadBrace reads these as
        /// three-character groups, and TrimFalseCommand turns them back into the single character;
        /// e.g. "p%w" becomes "p{%}w" and tokenizes to "p", "%", "w". Null or empty input comes
        /// back unchanged.
        /// </summary>
        private static string ReplacePasswordChars(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return value.Replace("%", "{%}").Replace("(", "{(}").Replace(")", "{)}");
        }

        public static void SimulateTextEntry(string text)
        {
            keyboardSimulator.SimulateTextEntry(text);
        }

        /// <summary>
        /// Failures are logged and swallowed, so a macro's remaining commands still run.
        /// </summary>
        public static void SendFocusPreviousWindows()
        {
            try
            {
                WindowManager.SendFocusPreviousWindow();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, nothrow: true);
            }
        }

        /// <summary>
        /// Presses Return alone, or as a chord with the modifiers FillModifier finds in
        /// commandValue.
        /// </summary>
        private static void SendEnter(List<VirtualKeyCode> modifier, string commandValue)
        {
            FillModifier(commandValue, modifier);
            if (modifier.Count == 0)
            {
                keyboardSimulator.KeyPress(VirtualKeyCode.RETURN);
            }
            else
            {
                keyboardSimulator.ModifiedKeyStroke(modifier.ToArray(), VirtualKeyCode.RETURN);
            }
        }

        /// <summary>
        /// Expects commandValue of the form "{WINDOW:title}". Substring skips the eight-character
        /// "{WINDOW:" prefix and the closing "}", so "{WINDOW:Notepad}" (16 characters) gives
        /// Substring(8, 7) = "Notepad". The first window with a positive handle receives focus.
        /// </summary>
        private static void SendFindWindow(string commandValue)
        {
            while (true)
            {
                string title = commandValue.Trim().Substring(8, commandValue.Length - 9).Trim();
                int[] handles = WindowManager.FindWindowsByTitle(title);
                // Asks whether to retry for as long as no window with a positive handle matches;
                // declining leaves focus unchanged and the macro continues.
                if (!handles.Any(h => h > 0))
                {
                    if (UIService.ShowRetryMessage(string.Format(Properties.MsgResources.UnableToFindAWindowContainingTheTitleX, title)))
                    {
                        continue;
                    }
                    break;
                }

                foreach (int h in handles)
                {
                    if (h > 0)
                    {
                        WindowManager.FocusWindow(h);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Presses Tab alone, or with the modifiers FillModifier finds, in the same way SendEnter
        /// handles Return.
        /// </summary>
        private static void SendTab(List<VirtualKeyCode> modifier, string commandValue)
        {
            FillModifier(commandValue, modifier);
            if (modifier.Count == 0)
            {
                keyboardSimulator.KeyPress(VirtualKeyCode.TAB);
            }
            else
            {
                keyboardSimulator.ModifiedKeyStroke(modifier.ToArray(), VirtualKeyCode.TAB);
            }
        }


        /// <summary>
        /// A three-character "{x}" group is reduced to its inner character, so "{%}" becomes "%"
        /// and "{{}" becomes "{". Longer groups such as "{ENTER}" are returned unchanged, and null
        /// or empty input gives an empty string.
        /// </summary>
        private static string TrimFalseCommand(string command)
        {
            if (string.IsNullOrEmpty(command))
            {
                return string.Empty;
            }

            if (command.Length == 3 && command.StartsWith("{") && command.EndsWith("}"))
            {
                return command.Substring(1, 1);
            }

            return command;
        }

        /// <summary>
        /// Forward-only reader over the text. ReadChar returns '\0' once past the end, which the
        /// tokenizer treats as end of input, so a NUL character inside the text also stops parsing.
        /// </summary>
        sealed class CharReader
        {
            /// <summary>
            /// Index of the next character ReadChar returns; it only moves forward.
            /// </summary>
            int position;
            readonly string text = string.Empty;

            public CharReader(string str)
            {
                text = str;
            }

            public char ReadChar()
            {
                if (position < 0)
                {
                    return '\0';
                }

                if (position >= text.Length)
                {
                    return '\0';                    
                }
                var result = text[position];
                position++;
                return result;
            }
        }
    }
}
