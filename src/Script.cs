using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;

namespace w3map_Restorer
{
    static partial class WarFiles
    {
        internal partial class Script : System.Collections.IEnumerable
        {
            public static Encoding ScriptEncoding = Encoding.UTF8;

            private ScriptSettings Settings;
            private LocaleStrings aa;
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
                public int Count { get; set; }
            }

            public partial class ScriptVariableCollection : System.Collections.IEnumerable
            {
                /// <summary>
                /// One variable declared in a script, with its declared type, array and constant
                /// flags, and an optional default value.
                /// </summary>
                public class ScriptVariable
                {
                    private string name;
                    /// <summary>
                    /// Replacement name used when variables are renamed; it stays null until
                    /// something assigns it.
                    /// </summary>
                    private string recoverName;
                    private string type;
                    private bool isArray;
                    private bool isConst;
                    private bool haveDefaultValue;

                    /// <summary>
                    /// Read only when HaveDefaultValue is true; the four-argument constructor
                    /// leaves it null.
                    /// </summary>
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
                    /// <summary>
                    /// The type is fixed at construction because the setter is private; only the
                    /// name, the flags and the default can change afterwards.
                    /// </summary>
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

                    /// <summary>
                    /// Builds a variable with no initializer, so HaveDefaultValue is false and
                    /// DefaultValue stays null.
                    /// </summary>
                    public ScriptVariable(string type, bool isArray, bool isConst, string name)
                    {
                        this.Name = name;
                        this.Type = type;
                        this.IsConst = isConst;
                        this.IsArray = isArray;
                        this.HaveDefaultValue = false;
                    }
                    /// <summary>
                    /// Builds a variable with an initializer. HaveDefaultValue is set to true even
                    /// when the defaultValue passed in is null, so callers must not pass null to
                    /// mean "no default".
                    /// </summary>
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
                /// Nothing shown here fills either store. Any code that adds a variable must add it
                /// to both, or lookup by name and enumeration will disagree.
                /// </summary>
                private SortedList<string, ScriptVariable> variablesByName = new SortedList<string, ScriptVariable>();
                private List<ScriptVariable> variables = new List<ScriptVariable>();

                public ScriptVariableCollection()
                {
                }



                /// <summary>
                /// Enumerates in insertion order from the list, not in the sorted key order of
                /// variablesByName.
                /// </summary>
                public System.Collections.IEnumerator GetEnumerator()
                {
                    foreach (ScriptVariable variable in variables)
                        yield return variable;
                }
            }
            /// <summary>
            /// One script function: its signature, its local variables, the calls it makes, and its
            /// ordered sequence of operators.
            /// </summary>
            public class ScriptFunction
            {
                private string name;
                private bool isConstant;
                private List<string> takesName;
                /// <summary>
                /// Kept in step with TakesName by index, so parameter i has the name TakesName[i]
                /// and the type TakesType[i].
                /// </summary>
                private List<string> takesType;
                private string returnType;
                private ScriptVariableCollection variables;
                private string recoverName;
                private List<string> calls;
                private List<ScriptOperatorParameters> unknownExecutes;
                private List<string> functionsAsArgument;
                /// <summary>
                /// Stays 0 until other code counts the calls that reach this function.
                /// </summary>
                private int calledCount;


                public string Name
                {
                    get { return name; }
                    set { name = value; }
                }
                /// <summary>
                /// This is the number of operators in the body, not the number of parameters or of
                /// calls.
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
                public List<string> Calls
                {
                    get { return calls; }
                    set { calls = value; }
                }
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
                /// Initialized at the field, so Count, the indexer and Add work even before the
                /// constructor body runs.
                /// </summary>
                private List<ScriptFunctionOperator> operators = new List<ScriptFunctionOperator>();

                /// <summary>
                /// Every collection is created empty here, so callers can add to them at once
                /// without null checks. ReturnType and RecoverName stay null.
                /// </summary>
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


                /// <summary>
                /// Uses List indexing, so an index outside 0 to Count - 1 throws
                /// ArgumentOutOfRangeException.
                /// </summary>
                public ScriptFunctionOperator this[int index]
                {
                    get { return operators[index]; }
                    set { operators[index] = value; }
                }
                public void Add(ScriptFunctionOperator oper)
                {
                    operators.Add(oper);
                }
                /// <summary>
                /// Inserts before the given position. An index equal to Count appends, and anything
                /// outside 0 to Count throws ArgumentOutOfRangeException.
                /// </summary>
                public void Add(ScriptFunctionOperator oper, int index)
                {
                    operators.Insert(index, oper);
                }

            }
            /// <summary>
            /// The restore and rename choices the user made; each flag is false until it is set.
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
            /// One operation inside a function body. Its parameters stay null until they are
            /// assigned.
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
