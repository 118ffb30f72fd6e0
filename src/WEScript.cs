using System;

namespace w3map_Restorer
{
internal static partial class WarFiles
{
internal partial class Script : System.Collections.IEnumerable
{
/// <summary>
/// Tokenizes one script line starting at bs[length]; on return length points just past the line's
/// CR or LF. Returns null when no token was produced; listTypes always begins with a None sentinel
/// so "previous token" checks never go out of range.
/// </summary>
private ScriptOperatorParameters ParseOperatorParameter(ref byte[] bs, ref int length)
{
ScriptOperatorParameters nParams = new ScriptOperatorParameters();
byte zeroByte;
System.Collections.Generic.List<int> listBrackets = new System.Collections.Generic.List<int>();
System.Collections.Generic.List<int> listBracketsCloses = new System.Collections.Generic.List<int>();
int bracketsCounter = 0;
System.Collections.Generic.List<ParameterType> listTypes = new System.Collections.Generic.List<ParameterType>();
listTypes.Add(ParameterType.Nothing);
System.Collections.Generic.List<String> listNames = new System.Collections.Generic.List<String>();
System.Collections.Generic.List<bool> listTypeBracket = new System.Collections.Generic.List<bool>();
bool minusInNumber = false;
bool minusStandsBeforeExpr = false;

int parsingMode = 0; // 0 - normal mode, 1 - string, 2 - decimal number, 3 - hex number, 4 - name
int startOfNameStr = 0;
while (true)
{
zeroByte = bs[length];

if (parsingMode == 4)
{
if (!isConstVariable(zeroByte))
{
String strFirst = ScriptEncoding.GetString(bs, startOfNameStr, length - startOfNameStr);
if (strFirst == "null")
{
listTypes.Add(ParameterType.Null);
}
else if (strFirst == "and")
{
listTypes.Add(ParameterType.And);
}
else if (strFirst == "true")
{
listTypes.Add(ParameterType.True);
}
else if (strFirst == "or")
{
listTypes.Add(ParameterType.Or);
}
else if (strFirst == "false")
{
listTypes.Add(ParameterType.False);
}
else if (strFirst == "then")
{
listTypes.Add(ParameterType.Then);
}
else if (strFirst == "function")
{
listTypes.Add(ParameterType.Function);
}
else if (strFirst == "not")
{
listTypes.Add(ParameterType.Not);
}
else
{
listTypes.Add(ParameterType.Variable);
listNames.Add(strFirst);
}

parsingMode = 0;
}
}

else if (parsingMode == 2)
{
if (zeroByte == '.')
{
listTypes.Add(ParameterType.Real);
minusInNumber = true;
}
else if (!isDigit(zeroByte))
{
if (!minusInNumber)
{
listTypes.Add(ParameterType.Integer);

String paramString = ScriptEncoding.GetString(bs, startOfNameStr, length - startOfNameStr);
if (Settings.RestoreIDs)
{
int zParamString;
if (int.TryParse(paramString, out zParamString))
{
//Anyway, this may have false positives.
if (zParamString >= 0x01010101)
{
byte[] bytes = new byte[6];
bytes[0] = (byte)'\'';
bytes[5] = (byte)'\'';
int bytz = zParamString / 0x01000000;
bytes[1] = (byte)bytz;
zParamString -= bytz * 0x01000000;
bytz = zParamString / 0x00010000;
bytes[2] = (byte)bytz;
zParamString -= bytz * 0x00010000;
bytz = zParamString / 0x00000100;
bytes[3] = (byte)bytz;
zParamString -= bytz * 0x00000100;
bytes[4] = (byte)zParamString;
paramString = ScriptEncoding.GetString(bytes);
}
}
}

if (minusStandsBeforeExpr)
{
listNames.Add("-" + paramString);
}
else
{
listNames.Add(paramString);
}
}
else
{
if (minusStandsBeforeExpr)
{
listNames.Add("-" + ScriptEncoding.GetString(bs, startOfNameStr, length - startOfNameStr));
}
else
{
listNames.Add(ScriptEncoding.GetString(bs, startOfNameStr, length - startOfNameStr));
}
minusInNumber = false;
}

minusStandsBeforeExpr = false;
parsingMode = 0;
}
}
else if (parsingMode == 3)
{
if (!isHexDigit(zeroByte))
{
listTypes.Add(ParameterType.HexInteger);
String paramString = ScriptEncoding.GetString(bs, startOfNameStr, length - startOfNameStr);
if (Settings.RestoreIntegers && paramString.Length <= 8)
{
// Only hex values that fit a non-negative int are rebuilt as decimal: 8 digits with a leading
// digit up to '7' stays under 0x80000000, so decVal cannot overflow.
if (paramString.Length != 8 || paramString[0] <= '7')
{
//SP++ integer hex case restoring
int decVal = 0;
int hexPow = 0;
for (int i = paramString.Length - 1; i >= 0; i--)
{
byte byti = (byte)paramString[i];
int valHex;
if (isDigit(byti))
{
valHex = byti - '0';
}
else if (byti >= 'A' && byti <= 'F')
{
valHex = byti - 'A' + 10;
}
else
{
// Anything not a digit or uppercase letter is assumed lowercase a-f, since mode 3 only collects
// characters accepted by isHexDigit.
valHex = byti - 'a' + 10;
}
if (hexPow == 0)
{
hexPow = 1;
}
else
{
hexPow *= 0x10;
}
decVal += valHex * hexPow;
}
paramString = decVal.ToString();

if (minusStandsBeforeExpr)
{
listNames.Add("-" + paramString);
}
else
{
listNames.Add(paramString);
}

minusStandsBeforeExpr = false;
parsingMode = 0;

continue;
}
}
if (minusStandsBeforeExpr)
{
listNames.Add("-0x" + paramString);
}
else
{
listNames.Add("0x" + paramString);
}
minusStandsBeforeExpr = false;

parsingMode = 0;
}
}
else if (parsingMode == 1)
{
if (zeroByte == '\\')
{
// A backslash skips the next byte, so an escaped quote does not end the string.
length++;
}
else if (zeroByte == '"')
{
listTypes.Add(ParameterType.String);
String strParamString = ScriptEncoding.GetString(bs, startOfNameStr, length - startOfNameStr);
if (Settings.RestoreLocaleStrings)
{
strParamString = aa.GetStringFromWE(strParamString);
// Restored locale text longer than 600 characters is discarded and the raw string is kept instead.
if (strParamString.Length > 600) { strParamString = ScriptEncoding.GetString(bs, startOfNameStr, length - startOfNameStr); }
}
strParamString = '"' + strParamString + '"';
listNames.Add(strParamString);
length++;
// Reloaded after stepping past the closing quote so the normal-mode checks below see the following
// byte in the same iteration.
zeroByte = bs[length];
parsingMode = 0;
}
}

if (parsingMode != 0)
{
length++;
continue;
}

// A sign before a name or a parenthesis stays here as a minus operator.
if (minusStandsBeforeExpr && ((isConstVariable(zeroByte) && !isDigit(zeroByte)) || zeroByte == '('))
{
listTypes.Add(ParameterType.Operator);
listNames.Add("-");
minusStandsBeforeExpr = false;
}
if (zeroByte == (byte)' ' || zeroByte == 9)
{
length++;
continue;
}
else if (zeroByte == '(')
{
// An opening parenthesis right after a name marks a call; the name is retyped and the bracket
// recorded as a function bracket so its close is matched the same way.
if (listTypes[listTypes.Count - 1] == ParameterType.Variable)
{
listTypes[listTypes.Count - 1] = ParameterType.FunctionKey;
listTypes.Add(ParameterType.FuncRoundOpen);
length++;
listTypeBracket.Add(true);
}
else
{
bracketsCounter = listBrackets.Count;
listBrackets.Add(listTypes.Count);
listBracketsCloses.Add(0);
listTypes.Add(ParameterType.RoundOpen);
length++;
listTypeBracket.Add(false);
}
}
else if (zeroByte == ')')
{
if (listTypeBracket[listTypeBracket.Count - 1])
{
listTypes.Add(ParameterType.FuncRoundClose);
}
else
{
listBracketsCloses[bracketsCounter] = listTypes.Count;
// Walks bracketsCounter back to the nearest still-open plain parenthesis, so the next close pairs
// with it; index 0 is the fallback.
for (; bracketsCounter != 0; bracketsCounter--) { if (listBracketsCloses[bracketsCounter] == 0) break; }
listTypes.Add(ParameterType.RoundClose);
}
listTypeBracket.RemoveAt(listTypeBracket.Count - 1);
length++;
}
else if (zeroByte == ',')
{
listTypes.Add(ParameterType.Comma);
length++;
}
else if (zeroByte == '/' && bs[length + 1] == '/')
{
while (true)
{
length++;
zeroByte = bs[length];
if (zeroByte == '\r' || zeroByte == '\n') { break; }
}
break;
}
else if (isOperator(zeroByte))
{
// A minus or plus after a token whose type value exceeds 20 is treated as a sign, not a binary
// operator; repeated minus signs toggle, so "--5" becomes "5".
if (zeroByte == '-' && (int)listTypes[listTypes.Count - 1] > 20)
{
minusStandsBeforeExpr = !minusStandsBeforeExpr;
length++;
}
else if (zeroByte == '+' && (int)listTypes[listTypes.Count - 1] > 20)
{
length++;
}
else if (bs[length + 1] == '=')
{
listTypes.Add(ParameterType.Operator);
listNames.Add(ScriptEncoding.GetString(bs, length, 2));
length += 2;
}
else
{
if (zeroByte == '=')
{
listTypes.Add(ParameterType.OperatorSet);
}
else
{
listTypes.Add(ParameterType.Operator);
listNames.Add(ScriptEncoding.GetString(bs, length, 1));
}
length++;
}
}
else if (isDigit(zeroByte))
{
if (zeroByte == '0')
{
if (bs[length + 1] == 'x' || bs[length + 1] == 'X')
{
length += 2;
// Leading zeros after "0x" are skipped so the length test above counts significant digits only;
// "0x0000001F" becomes "1F" and then "31". The last digit stays, so "0x0" keeps "0".
while (bs[length] == 0x30 && isHexDigit(bs[length + 1])) { length++; }
startOfNameStr = length;
parsingMode = 3;
continue;
}
}

startOfNameStr = length;
parsingMode = 2;
length++;
}
else if (zeroByte == '.')
{
startOfNameStr = length;
listTypes.Add(ParameterType.Real);
minusInNumber = true;
parsingMode = 2;
length++;
}
else if (zeroByte == '"')
{
startOfNameStr = length + 1;
parsingMode = 1;
length++;
}
else if (zeroByte == '$')
{
startOfNameStr = length + 1;
parsingMode = 3;
length++;
}
else if (zeroByte == '\'')
{
String charCode;
// A single quoted character ('a') becomes its byte value as an integer; otherwise a six-byte
// quoted code is kept as is.
if (bs[length + 2] == '\'')
{
listTypes.Add(ParameterType.Integer);
charCode = bs[length + 1].ToString();
length += 3;
}
else
{
listTypes.Add(ParameterType.Integer256);
charCode = ScriptEncoding.GetString(bs, length, 6);
length += 6;
}
if (minusStandsBeforeExpr)
{
listNames.Add("-" + charCode);
}
else
{
listNames.Add(charCode);
}
minusStandsBeforeExpr = false;
}
else if (isConstVariable(zeroByte))
{
startOfNameStr = length;
parsingMode = 4;
}
else if (zeroByte == '[')
{
listTypes.Add(ParameterType.VarBracketOpen);
length++;
}
else if (zeroByte == ']')
{
listTypes.Add(ParameterType.VarBracketClose);
length++;
}
else
{
break;
}
}
// The loop must stop on CR or LF; any other unrecognized byte aborts the parse.
if (zeroByte != 13 && zeroByte != 10)
{
throw new System.Exception("!!");
}

length++;

//Rebuilding expression tree
bool[] isCompareBracketGood = new bool[listBrackets.Count];
// A plain parenthesis is kept only when its contents hold at least two items, counting "not" as
// part of the next item and skipping nested parentheses, anonymous functions and indexed variables
// as one item each.
for (int i = 0; i < listBrackets.Count; i++)
{
int bracketCounter = 0;
int roundBracketsCounter = 1;
for (int j = listBrackets[i] + 1, closeBracket = listBracketsCloses[i] - 1; j < closeBracket; j++)
{
bracketCounter++;
if (bracketCounter == 2)
{
break;
}
if (listTypes[j] == ParameterType.Not)
{
bracketCounter--;
}
else if (listTypes[j] == ParameterType.RoundOpen)
{
// Nested plain parentheses are recorded in opening order, so the next entries after i belong to
// the brackets nested inside this one.
j = listBracketsCloses[i + roundBracketsCounter];
roundBracketsCounter++;
}
else if (listTypes[j] == ParameterType.Function)
{
int fBrCounter = 1;
j++;
while (true)
{
j++;
if (listTypes[j] == ParameterType.FuncRoundOpen)
{
fBrCounter++;
}
else if (listTypes[j] == ParameterType.FuncRoundClose)
{
if (fBrCounter == 1) break;
fBrCounter--;
}
}
}
else if (listTypes[j + 1] == ParameterType.VarBracketOpen)
{
int sqBrCounter = 1;
j++;
while (true)
{
j++;
if (listTypes[j] == ParameterType.VarBracketOpen)
{
sqBrCounter++;
}
else if (listTypes[j] == ParameterType.VarBracketClose)
{
if (sqBrCounter == 1) break;
sqBrCounter--;
}
}
}
}
if (bracketCounter == 2)
{
isCompareBracketGood[i] = true;
}
}
for (int i = 0; i < listBrackets.Count; i++)
{
if (!isCompareBracketGood[i])
{
// Parentheses around a single item are blanked to None so the rebuilt script omits them.
listTypes[listBrackets[i]] = ParameterType.Nothing;
listTypes[listBracketsCloses[i]] = ParameterType.Nothing;
}
}
if (listTypes.Count == 1)
{
return null;
}
else
{
nParams.Types = listTypes;
nParams.Names = listNames;
nParams.Count = listTypes.Count;
return nParams;
}
}
}
}
}
