/*
 * Lists the byte-sized kinds of script parameters nested in Script, grouped into separate numeric
 * ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace w3map_Restorer
{
    static partial class WarFiles
    {
        //////////////////////////////////////////////////////////////////////////////
        // Класс, описывающий скрипт
        //////////////////////////////////////////////////////////////////////////////
        internal partial class Script : IEnumerable
        {
            // Типы параметров
            public enum ParameterType : byte
            {
                /// <summary>
                /// Nothing takes 255, the largest byte value, which lies outside every other group.
                /// </summary>
                Nothing = 255,
                /// <summary>
                /// The values 1 to 9 cover literals, variables, strings and the three closing
                /// brackets.
                /// </summary>
                Integer = 1,
                HexInteger = 2,
                Integer256 = 3,
                Real = 4,
                Variable = 5,
                RoundClose = 6,
                VarBracketClose = 7,
                FuncRoundClose = 8,
                String = 9,
                /// <summary>
                /// Keywords and function markers take 21 to 29.
                /// </summary>
                Not = 21,
                And = 22,
                Or = 23,
                Then = 24,
                Function = 25,
                True = 26,
                False = 27,
                Null = 28,
                FunctionKey = 29,
                /// <summary>
                /// Each opening bracket is its closing counterpart plus 35: RoundOpen 41 is
                /// RoundClose 6 + 35, and likewise 42 with 7 and 43 with 8.
                /// </summary>
                RoundOpen = 41,
                VarBracketOpen = 42,
                FuncRoundOpen = 43,
                Comma = 44,

                /// <summary>
                /// The operators start at 61, apart from the other ranges.
                /// </summary>
                Operator = 61,
                OperatorSet = 62,
            }
        }
    }
}
