/*
 * Parses a war3map.j script into its type and native lines, its globals and its functions, then
 * gives them new names and writes the script back out. The constructor scans the bytes line by
 * line. It stores each statement as its leading keyword plus the token list from
 * ParseOperatorParameter, and AddCalls records what each statement calls. A second pass in the
 * constructor counts calls and sets RecoverName on globals, locals and functions as ScriptSettings
 * allows. Recover relies on that state being complete. It walks the same structures and prints
 * each declaration and token through FunctionName and VariableName, re-indenting blocks as it
 * goes.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;

namespace w3map_Restorer
{
    static partial class WarFiles
    {
        internal partial class Script : System.Collections.IEnumerable
        {
            /// <summary>
            /// Shared by both directions. ReadWord and the stored type lines decode with it, and
            /// Recover encodes with it, so changing it changes how the script is both read and
            /// written.
            /// </summary>
            public static Encoding ScriptEncoding = Encoding.UTF8;

            /// <summary>
            /// Read by the constructor to decide which names to replace, and again by VariableName
            /// and Recover.
            /// </summary>
            private ScriptSettings Settings;
            private LocaleStrings localeStrings;
            /// <summary>
            /// Functions in declaration order. Enumerating a Script walks this list, so renumbering
            /// and Recover both follow source order.
            /// </summary>
            private List<ScriptFunction> cn5ZOFLUTSZH9cn5ZOFLUTSZH5YFlti2uh51yYATbFbYfuhWc8pATbFbYfuhWc81 = new List<ScriptFunction>();

            private static bool isDigit(byte b)
            {
                return b >= '0' && b <= '9';
            }
            private static bool isHexDigit(byte b)
            {
                return isDigit(b) || (b >= 'a' && b <= 'f') || (b >= 'A' && b <= 'F');
            }
            private static bool isOperator(byte b)
            {
                return b == '+' || b == '-' || b == '*' || b == '/' || b == '=' || b == '<' || b == '>' || b == '!';
            }
            /// <summary>
            /// Characters ReadWord accepts in a word: ASCII letters, digits and underscore. Any
            /// other byte, including those of multi-byte UTF-8 characters, ends the word.
            /// </summary>
            private static bool isConstVariable(byte b)
            {
                return isDigit(b) || (b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || b == '_';
            }

            /// <summary>
            /// Tokens of one expression: Types[0] is the Nothing sentinel, Names holds the text of
            /// the tokens that carry one, in order.
            /// </summary>
            public class ScriptOperatorParameters
            {
                public List<ParameterType> Types { get; set; }
                public List<string> Names { get; set; }
                /// <summary>
                /// Loops treat Count as the length of Types and step i from 1 to Count - 1. Names
                /// is indexed by a separate counter that advances only on tokens HasName accepts.
                /// </summary>
                public int Count { get; set; }
            }

            // Строки type и native, глобальные переменные
            private List<string> typeLines = new List<string>();
            /// <summary>
            /// Kept in declaration order so that g_ numbering and the globals block in Recover
            /// match the source.
            /// </summary>
            private ScriptVariableCollection globals = new ScriptVariableCollection();
            /// <summary>
            /// Lookup used for call counting and renaming. A later function with the same name
            /// replaces the earlier entry, though both stay in the ordered list.
            /// </summary>
            private Dictionary<string, ScriptFunction> functionsByName = new Dictionary<string, ScriptFunction>();

            /// <summary>
            /// Reads readFolder + war3map.j, else Scripts\war3map.j, else an empty script, and
            /// gives globals, locals, parameters and functions their new names by the settings.
            /// </summary>
            public Script(string readFolder, ScriptSettings settings, LocaleStrings locStrings)
            {
                Settings = settings;
                localeStrings = locStrings;
                // A missing file leaves this empty, so the script parses to nothing and Recover
                // writes only the empty globals block.
                byte[] file = new byte[0];
                if (System.IO.File.Exists(readFolder + "war3map.j"))
                    file = System.IO.File.ReadAllBytes(readFolder + "war3map.j");
                else if (System.IO.File.Exists(readFolder + "Scripts\\war3map.j"))
                    file = System.IO.File.ReadAllBytes(readFolder + "Scripts\\war3map.j");
                // A CR LF is appended so that ReadWord and SkipLine always meet a non-word byte
                // and a line end before running off the array, even when the file's last line has
                // no newline.
                byte[] bs = new byte[file.Length + 2];
                file.CopyTo(bs, 0);
                bs[file.Length] = 13;
                bs[file.Length + 1] = 10;

                // The function whose body is being read. It is null outside any function, which
                // makes body lines there be skipped.
                ScriptFunction function = null;
                // Pseudo-function that collects calls made by global initializers. It is never
                // added to the function list, so it is counted for calls but is never renamed or
                // written.
                ScriptFunction globalCalls = new ScriptFunction("", false);
                bool inGlobals = false;
                int pos = 0;
                while (pos < bs.Length)
                {
                    Functions.SkipSpaceChars(ref bs, ref pos);
                    int lineStart = pos;
                    string word = ReadWord(bs, ref pos);
                    // For "constant integer X = 1" the first word is dropped and the next word,
                    // here the type, becomes the word checked below.
                    bool isConst = word == "constant";
                    if (isConst)
                        word = ReadWord(bs, ref pos);

                    // The line is skipped when it starts with CR or LF or with //. The LF left
                    // behind by SkipLine after a CR also lands here and is consumed as an empty
                    // line.
                    if (bs[lineStart] == 13 || bs[lineStart] == 10 || (bs[lineStart] == '/' && bs[lineStart + 1] == '/'))
                        SkipLine(bs, ref pos);
                    else if (word == "globals" || word == "endglobals")
                    {
                        // Only the globals/endglobals toggle is needed, because every line in
                        // between is taken as a variable declaration.
                        inGlobals = word == "globals";
                        SkipLine(bs, ref pos);
                    }
                    else if (inGlobals)
                        globals.Add(ReadVariable(bs, ref pos, word, isConst, globalCalls));
                    else if (word == "type" || word == "native")
                    {
                        SkipLine(bs, ref pos);
                        // Type and native lines are stored verbatim, minus the line end, and
                        // Recover writes them back unchanged ahead of the globals.
                        typeLines.Add(ScriptEncoding.GetString(bs, lineStart, pos - lineStart).TrimEnd('\r', '\n'));
                    }
                    else if (word == "function")
                    {
                        // For "function Foo takes integer a, real b returns nothing" this reads
                        // Foo. The next ReadWord skips "takes", the loop gives TakesType [integer,
                        // real] and TakesName [a, b], and ReturnType becomes nothing.
                        function = new ScriptFunction(ReadWord(bs, ref pos), isConst);
                        ReadWord(bs, ref pos);
                        // The loop stops at "returns", or at an empty word when the next byte
                        // cannot start a word. For "takes nothing" the nothing is skipped, so no
                        // parameters are added.
                        for (word = ReadWord(bs, ref pos); word != "returns" && word.Length > 0; word = ReadWord(bs, ref pos))
                        {
                            if (word == "nothing")
                                continue;
                            function.TakesType.Add(word);
                            function.TakesName.Add(ReadWord(bs, ref pos));
                            Functions.SkipSpaceChars(ref bs, ref pos);
                            // Only one comma is stepped over per parameter, which lets ReadWord
                            // reach the next type.
                            if (bs[pos] == ',')
                                pos++;
                        }
                        function.ReturnType = ReadWord(bs, ref pos);
                        SkipLine(bs, ref pos);
                        cn5ZOFLUTSZH9cn5ZOFLUTSZH5YFlti2uh51yYATbFbYfuhWc8pATbFbYfuhWc81.Add(function);
                        // Whatever remains that is not a declaration or endfunction is dropped
                        // here when no function is open.
                        functionsByName[function.Name] = function;
                    }
                    else if (function == null)
                        SkipLine(bs, ref pos);
                    else if (word == "endfunction")
                    {
                        function = null;
                        SkipLine(bs, ref pos);
                    }
                    else if (word == "local")
                        function.Variables.Add(ReadVariable(bs, ref pos, ReadWord(bs, ref pos), false, function));
                    else
                    {
                        // Any other line is a statement, such as set, call, if or loop. The word
                        // is kept as its name and the rest of the line is parsed into tokens.
                        ScriptFunctionOperator oper = new ScriptFunctionOperator(word);
                        oper.parameters = ParseOperatorParameter(ref bs, ref pos);
                        function.Add(oper);
                        AddCalls(function, oper.parameters);
                    }
                }

                // An ExecuteFunc whose argument is not a plain string literal calls a name chosen
                // at run time. If any such call exists anywhere, including in global initializers,
                // no function is renamed, since that name could then no longer resolve.
                bool canRenameFunctions = true;
                foreach (ScriptFunction caller in this.Cast<ScriptFunction>().Concat(new[] { globalCalls }))
                {
                    if (caller.UnknownExecutes.Count > 0)
                        canRenameFunctions = false;
                    ScriptFunction called;
                    // Each entry counts once, so three call sites of Foo in one body add 3. Names
                    // with no entry in functionsByName, such as natives, are not counted.
                    foreach (string name in caller.Calls.Concat(caller.FunctionsAsArgument))
                        if (functionsByName.TryGetValue(name, out called))
                            called.CalledCount++;
                }
                // One counter runs across all globals whatever their type. For integer, real,
                // integer the names are g_integer_1, g_real_2, g_integer_3.
                int number = 0;
                foreach (ScriptVariableCollection.ScriptVariable variable in globals)
                    if (Settings.RenameGlobals)
                        variable.RecoverName = "g_" + variable.Type + "_" + (++number);
                number = 0;
                foreach (ScriptFunction f in this)
                {
                    // Local numbering restarts at 1 in each function and, like the globals, is
                    // shared across types.
                    int local = 0;
                    foreach (ScriptVariableCollection.ScriptVariable variable in f.Variables)
                        if (Settings.RenameLocals)
                            variable.RecoverName = "l_" + variable.Type + "_" + (++local);
                    // main and config keep their names. The counter advances only on renamed
                    // functions, so they use up no numbers: with Foo, main, Bar the results are
                    // func_1, main, func_2.
                    if (Settings.RenameFunctions && canRenameFunctions && f.Name != "main" && f.Name != "config")
                        f.RecoverName = "func_" + (++number);
                }
            }

            /// <summary>
            /// Returns an empty string without moving pos when the byte after the spaces cannot be
            /// in a word. Callers use that empty result to end loops.
            /// </summary>
            private string ReadWord(byte[] bs, ref int pos)
            {
                Functions.SkipSpaceChars(ref bs, ref pos);
                int start = pos;
                while (isConstVariable(bs[pos]))
                    pos++;
                return ScriptEncoding.GetString(bs, start, pos - start);
            }

            /// <summary>
            /// Stops one byte past the first CR or LF. With CR LF line ends, the LF is left for the
            /// constructor's empty-line check.
            /// </summary>
            private static void SkipLine(byte[] bs, ref int pos)
            {
                while (bs[pos] != 13 && bs[pos] != 10)
                    pos++;
                pos++;
            }

            /// <summary>
            /// Reads "[array] name [= value]" after the type, to the end of the line; the calls of the
            /// value go to caller.
            /// </summary>
            private ScriptVariableCollection.ScriptVariable ReadVariable(byte[] bs, ref int pos, string type, bool isConst, ScriptFunction caller)
            {
                // For "integer array ids" the word "array" is read as a marker and the next word
                // becomes the name.
                string name = ReadWord(bs, ref pos);
                bool isArray = name == "array";
                if (isArray)
                    name = ReadWord(bs, ref pos);
                Functions.SkipSpaceChars(ref bs, ref pos);
                // With no initializer the rest of the line is skipped, and the variable is built
                // with HaveDefaultValue false.
                if (bs[pos] != '=')
                {
                    SkipLine(bs, ref pos);
                    return new ScriptVariableCollection.ScriptVariable(type, isArray, isConst, name);
                }
                pos++;
                ScriptOperatorParameters value = ParseOperatorParameter(ref bs, ref pos);
                // The initializer's calls go to the function that owns the declaration, or to
                // globalCalls for a global, so call counts include initializers.
                AddCalls(caller, value);
                return new ScriptVariableCollection.ScriptVariable(type, isArray, isConst, name, value);
            }

            /// <summary>
            /// Token kinds whose text is stored in Names. All other kinds are punctuation or
            /// keywords, and WriteParameters rebuilds them from the kind alone.
            /// </summary>
            private static bool HasName(ParameterType type)
            {
                return type == ParameterType.Variable || type == ParameterType.FunctionKey || type == ParameterType.Integer || type == ParameterType.HexInteger ||
                    type == ParameterType.Integer256 || type == ParameterType.Real || type == ParameterType.String || type == ParameterType.Operator;
            }

            /// <summary>
            /// Records the calls, the functions handed on and the ExecuteFunc calls of one statement.
            /// </summary>
            private void AddCalls(ScriptFunction function, ScriptOperatorParameters parameters)
            {
                if (parameters == null)
                    return;
                // i walks the Types list while name walks the Names list. They stay in step only
                // because name increments exactly on the tokens HasName accepts.
                for (int i = 1, name = 0; i < parameters.Count; i++)
                {
                    if (!HasName(parameters.Types[i]))
                        continue;
                    if (parameters.Types[i] == ParameterType.FunctionKey)
                    {
                        function.Calls.Add(parameters.Names[name]);
                        if (parameters.Names[name] == "ExecuteFunc")
                        {
                            // For ExecuteFunc("Foo") the types from i are FunctionKey, an opening
                            // paren, String and FuncRoundClose, and the names are ExecuteFunc and
                            // "Foo". Names[name + 1] is therefore the literal, and Foo is recorded
                            // with its quotes trimmed. Any other argument shape stores the whole
                            // statement in UnknownExecutes.
                            if (i + 3 < parameters.Count && parameters.Types[i + 2] == ParameterType.String && parameters.Types[i + 3] == ParameterType.FuncRoundClose)
                                function.Calls.Add(parameters.Names[name + 1].Trim('"'));
                            else
                                function.UnknownExecutes.Add(parameters);
                        }
                    }
                    else if (parameters.Types[i - 1] == ParameterType.Function)
                        function.FunctionsAsArgument.Add(parameters.Names[name]);
                    name++;
                }
            }

            /// <summary>
            /// Returns the recovered name when one was assigned. Otherwise, for natives, unknown
            /// names and functions left unrenamed, it returns the name unchanged.
            /// </summary>
            private string FunctionName(string name)
            {
                ScriptFunction function;
                if (functionsByName.TryGetValue(name, out function) && function.RecoverName != null)
                    return function.RecoverName;
                return name;
            }

            /// <summary>
            /// A name is the function's parameter or local first, then a global.
            /// </summary>
            private string VariableName(string name, ScriptFunction function)
            {
                // With a null function, as for global initializers, only globals are searched. A
                // name found nowhere is returned as it is.
                ScriptVariableCollection.ScriptVariable variable = null;
                if (function != null)
                {
                    int index = function.TakesName.IndexOf(name);
                    if (index != -1)
                        return Settings.RenameLocals ? "p_" + function.TakesType[index] + "_" + (index + 1) : name;
                    variable = function.Variables.Find(name);
                }
                if (variable == null)
                    variable = globals.Find(name);
                return variable != null && variable.RecoverName != null ? variable.RecoverName : name;
            }

            /// <summary>
            /// Rebuilds statement text from the token list, renaming as it goes. For the tokens
            /// Foo, paren, x, comma, 1, paren it yields "Foo(x, 1)".
            /// </summary>
            private string WriteParameters(ScriptOperatorParameters parameters, ScriptFunction function)
            {
                StringBuilder text = new StringBuilder();
                // Starting as if after an opening paren keeps a leading space off the first token.
                // Recover adds the space after the keyword itself.
                ParameterType last = ParameterType.RoundOpen;
                string lastCall = null;
                for (int i = 1, name = 0; i < parameters.Count; i++)
                {
                    ParameterType type = parameters.Types[i];
                    string token;
                    if (type == ParameterType.Nothing)
                        continue;
                    if (HasName(type))
                        token = parameters.Names[name++];
                    else if (type == ParameterType.RoundOpen || type == ParameterType.FuncRoundOpen)
                        token = "(";
                    else if (type == ParameterType.RoundClose || type == ParameterType.FuncRoundClose)
                        token = ")";
                    else if (type == ParameterType.VarBracketOpen)
                        token = "[";
                    else if (type == ParameterType.VarBracketClose)
                        token = "]";
                    else if (type == ParameterType.Comma)
                        token = ",";
                    else if (type == ParameterType.OperatorSet)
                        token = "=";
                    else
                        token = type.ToString().ToLower();

                    if (type == ParameterType.FunctionKey)
                    {
                        // Remembered so a string literal written later can be identified as
                        // ExecuteFunc's first argument.
                        lastCall = token;
                        token = FunctionName(token);
                    }
                    else if (type == ParameterType.Variable)
                        token = last == ParameterType.Function ? FunctionName(token) : VariableName(token, function);
                    else if (type == ParameterType.String && last == ParameterType.FuncRoundOpen && lastCall == "ExecuteFunc")
                        token = '"' + FunctionName(token.Trim('"')) + '"';

                    // A space goes between tokens unless the previous token opens a bracket, or
                    // the current one closes a bracket, is a comma, or opens a call or an index.
                    // This keeps "a[i]" and "f(x)" tight while "a + b" stays spaced.
                    if (last != ParameterType.RoundOpen && last != ParameterType.FuncRoundOpen && last != ParameterType.VarBracketOpen &&
                        type != ParameterType.RoundClose && type != ParameterType.FuncRoundClose && type != ParameterType.VarBracketClose &&
                        type != ParameterType.Comma && type != ParameterType.FuncRoundOpen && type != ParameterType.VarBracketOpen)
                        text.Append(' ');
                    text.Append(token);
                    last = type;
                }
                return text.ToString();
            }

            private string WriteVariable(ScriptVariableCollection.ScriptVariable variable, ScriptFunction function)
            {
                // Yields lines such as "constant integer array g_integer_1". RecoverName is used
                // when it is set.
                string text = (variable.IsConst ? "constant " : "") + variable.Type + " " + (variable.IsArray ? "array " : "") +
                    (variable.RecoverName ?? variable.Name);
                if (variable.HaveDefaultValue && variable.DefaultValue != null)
                    text += " = " + WriteParameters(variable.DefaultValue, function);
                return text;
            }

            /// <summary>
            /// Writes the script to recoverFolder + war3map.j.
            /// </summary>
            public void Recover(string recoverFolder)
            {
                // The output order is type and native lines, then the globals block, then each
                // function with its locals first and its statements after.
                StringBuilder text = new StringBuilder();
                foreach (string line in typeLines)
                    text.Append(line + "\r\n");
                text.Append("globals\r\n");
                foreach (ScriptVariableCollection.ScriptVariable variable in globals)
                    text.Append("    " + WriteVariable(variable, null) + "\r\n");
                text.Append("endglobals\r\n");
                foreach (ScriptFunction function in this)
                {
                    text.Append("\r\n");
                    if (Settings.ShowFunctionCalls)
                        text.Append("// Вызовов: " + function.CalledCount + "\r\n");
                    List<string> takes = new List<string>();
                    for (int i = 0; i < function.TakesName.Count; i++)
                        takes.Add(function.TakesType[i] + " " + VariableName(function.TakesName[i], function));
                    text.Append((function.IsConstant ? "constant " : "") + "function " + FunctionName(function.Name) + " takes " +
                        (takes.Count == 0 ? "nothing" : string.Join(", ", takes)) + " returns " + function.ReturnType + "\r\n");
                    foreach (ScriptVariableCollection.ScriptVariable variable in function.Variables)
                        text.Append("    local " + WriteVariable(variable, function) + "\r\n");
                    // Statements start one level (4 spaces) deep. Closers and else or elseif step
                    // back before they are written, and openers step in after. For if, set, else,
                    // set, endif the indents are 4, 8, 4, 8, 4.
                    int level = 1;
                    for (int i = 0; i < function.Count; i++)
                    {
                        string name = function[i].Name;
                        if (name == "endif" || name == "endloop" || name == "elseif" || name == "else")
                            level--;
                        text.Append(new string(' ', 4 * level) + name);
                        if (function[i].parameters != null)
                            text.Append(" " + WriteParameters(function[i].parameters, function));
                        text.Append("\r\n");
                        if (name == "if" || name == "loop" || name == "elseif" || name == "else")
                            level++;
                    }
                    text.Append("endfunction\r\n");
                }
                // recoverFolder is joined directly to the file name, so it must end with a
                // separator, just as readFolder must.
                System.IO.File.WriteAllBytes(recoverFolder + "war3map.j", ScriptEncoding.GetBytes(text.ToString()));
            }

            public partial class ScriptVariableCollection : System.Collections.IEnumerable
            {
                /// <summary>
                /// One declaration. RecoverName stays null when renaming is off, and writers then
                /// fall back to Name.
                /// </summary>
                public class ScriptVariable
                {
                    private string name;
                    private string recoverName;
                    private string type;
                    private bool isArray;
                    private bool isConst;
                    private bool haveDefaultValue;

                    private ScriptOperatorParameters defaultValue;
                    public string Name
                    {
                        get { return name; }
                        set { name = value; }
                    }
                    public string RecoverName
                    {
                        get { return recoverName; }
                        set { recoverName = value; }
                    }
                    public string Type
                    {
                        get { return type; }
                        private set { type = value; }
                    }
                    public bool IsArray
                    {
                        get { return isArray; }
                        set { isArray = value; }
                    }
                    public bool IsConst
                    {
                        get { return isConst; }
                        set { isConst = value; }
                    }
                    /// <summary>
                    /// True only when the declaration had an initializer. DefaultValue can still be
                    /// null if parsing returned none, so WriteVariable checks both.
                    /// </summary>
                    public bool HaveDefaultValue
                    {
                        get { return haveDefaultValue; }
                        set { haveDefaultValue = value; }
                    }
                    public ScriptOperatorParameters DefaultValue
                    {
                        get { return defaultValue; }
                        set { defaultValue = value; }
                    }

                    public ScriptVariable(string type, bool isArray, bool isConst, string name)
                    {
                        this.Name = name;
                        this.Type = type;
                        this.IsConst = isConst;
                        this.IsArray = isArray;
                        this.HaveDefaultValue = false;
                    }
                    public ScriptVariable(string type, bool isArray, bool isConst, string name, ScriptOperatorParameters defaultValue)
                    {
                        this.Name = name;
                        this.Type = type;
                        this.IsConst = isConst;
                        this.IsArray = isArray;
                        this.HaveDefaultValue = true;
                        this.DefaultValue = defaultValue;
                    }
                }


                /// <summary>
                /// Lookup by name for Find. A second Add with the same name replaces the entry
                /// here, while both stay in the ordered list.
                /// </summary>
                private SortedList<string, ScriptVariable> variablesByName = new SortedList<string, ScriptVariable>();
                /// <summary>
                /// Declaration order, used for enumeration, numbering and output.
                /// </summary>
                private List<ScriptVariable> variables = new List<ScriptVariable>();

                public ScriptVariableCollection()
                {
                }

                public void Add(ScriptVariable variable)
                {
                    variables.Add(variable);
                    variablesByName[variable.Name] = variable;
                }
                /// <summary>
                /// Переменная по имени или null.
                /// </summary>
                public ScriptVariable Find(string name)
                {
                    ScriptVariable variable;
                    variablesByName.TryGetValue(name, out variable);
                    return variable;
                }



                public System.Collections.IEnumerator GetEnumerator()
                {
                    foreach (ScriptVariable variable in variables)
                        yield return variable;
                }
            }
            /// <summary>
            /// One function: its header, its locals, its statements in order, and the call data
            /// that the constructor fills and counts.
            /// </summary>
            public class ScriptFunction
            {
                private string name;
                private bool isConstant;
                private List<string> takesName;
                private List<string> takesType;
                private string returnType;
                private ScriptVariableCollection variables;
                private string recoverName;
                private List<string> calls;
                private List<ScriptOperatorParameters> unknownExecutes;
                private List<string> functionsAsArgument;
                private int calledCount;


                public string Name
                {
                    get { return name; }
                    set { name = value; }
                }
                /// <summary>
                /// Number of statements, which Recover walks through the indexer.
                /// </summary>
                public int Count
                {
                    get { return operators.Count; }
                }
                public bool IsConstant
                {
                    get { return isConstant; }
                    set { isConstant = value; }
                }
                public List<string> TakesName
                {
                    get { return takesName; }
                    private set { takesName = value; }
                }
                public List<string> TakesType
                {
                    get { return takesType; }
                    private set { takesType = value; }
                }
                public string ReturnType
                {
                    get { return returnType; }
                    set { returnType = value; }
                }
                public ScriptVariableCollection Variables
                {
                    get { return variables; }
                    private set { variables = value; }
                }
                public string RecoverName
                {
                    get { return recoverName; }
                    set { recoverName = value; }
                }
                /// <summary>
                /// Names of called functions, one entry per call site. Entries include natives and
                /// the literal targets of ExecuteFunc.
                /// </summary>
                public List<string> Calls
                {
                    get { return calls; }
                    set { calls = value; }
                }
                /// <summary>
                /// Whole statements whose ExecuteFunc argument is not a plain literal. Any entry
                /// here stops all function renaming.
                /// </summary>
                public List<ScriptOperatorParameters> UnknownExecutes
                {
                    get { return unknownExecutes; }
                    private set { unknownExecutes = value; }
                }
                public List<string> FunctionsAsArgument
                {
                    get { return functionsAsArgument; }
                    set { functionsAsArgument = value; }
                }
                public int CalledCount
                {
                    get { return calledCount; }
                    set { calledCount = value; }
                }



                /// <summary>
                /// Statements in source order. Add(oper, index) inserts before the statement at
                /// index.
                /// </summary>
                private List<ScriptFunctionOperator> operators = new List<ScriptFunctionOperator>();

                public ScriptFunction(string name, bool isConstant)
                {
                    this.Name = name;
                    this.IsConstant = isConstant;
                    this.TakesName = new List<string>();
                    this.TakesType = new List<string>();
                    this.Variables = new ScriptVariableCollection();
                    this.Calls = new List<string>();
                    this.UnknownExecutes = new List<ScriptOperatorParameters>();
                    this.FunctionsAsArgument = new List<string>();
                }


                public ScriptFunctionOperator this[int index]
                {
                    get { return operators[index]; }
                    set { operators[index] = value; }
                }
                public void Add(ScriptFunctionOperator oper)
                {
                    operators.Add(oper);
                }
                public void Add(ScriptFunctionOperator oper, int index)
                {
                    operators.Insert(index, oper);
                }

            }
            /// <summary>
            /// Options chosen by the caller. Renaming and the call-count comment depend on these
            /// flags.
            /// </summary>
            public class ScriptSettings
            {
                private bool restoreIntegers;
                private bool restoreIDs;
                private bool restoreLocaleStrings;
                private bool renameGlobals;
                private bool renameLocals;
                private bool renameFunctions;
                private bool showFunctionCalls;

                public bool RestoreIntegers
                {
                    get { return restoreIntegers; }
                    set { restoreIntegers = value; }
                }
                public bool RestoreIDs
                {
                    get { return restoreIDs; }
                    set { restoreIDs = value; }
                }
                public bool RestoreLocaleStrings
                {
                    get { return restoreLocaleStrings; }
                    set { restoreLocaleStrings = value; }
                }
                public bool RenameGlobals
                {
                    get { return renameGlobals; }
                    set { renameGlobals = value; }
                }
                public bool RenameLocals
                {
                    get { return renameLocals; }
                    set { renameLocals = value; }
                }
                public bool RenameFunctions
                {
                    get { return renameFunctions; }
                    set { renameFunctions = value; }
                }
                public bool ShowFunctionCalls
                {
                    get { return showFunctionCalls; }
                    set { showFunctionCalls = value; }
                }
            }
            /// <summary>
            /// One statement of a function body. Name is its leading keyword and parameters holds
            /// the tokens after it, or null, in which case Recover writes the keyword alone.
            /// </summary>
            public class ScriptFunctionOperator
            {
                private string name;
                private ScriptOperatorParameters operatorParameters;

                public string Name
                {
                    get { return name; }
                    set { name = value; }
                }
                public ScriptOperatorParameters parameters
                {
                    get { return operatorParameters; }
                    set { operatorParameters = value; }
                }

                public ScriptFunctionOperator(string name)
                {
                    this.Name = name;
                }
            }
        }
    }
}
