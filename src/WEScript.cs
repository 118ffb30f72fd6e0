/*
 * Splits one script line into a list of token kinds and a list of token texts, then removes
 * parentheses that wrap a single item. A byte-driven state machine walks bs from pos, and
 * parsingMode tracks whether it is inside a string, a decimal number, a hex number or a name. Each
 * of those tokens is emitted when the first byte outside it arrives, and that byte is then handled
 * again in normal mode. Depending on Settings, large integers are rewritten as quoted character
 * codes, hex literals become decimal, and strings are looked up through localeStrings.
 */
using System;

namespace w3map_Restorer
{
internal static partial class WarFiles
{
internal partial class Script : System.Collections.IEnumerable
{
/// <summary>
/// Tokenizes one script line starting at bs[pos]; on return pos points just past the line's
/// CR or LF. Returns null when no token was produced; listTypes always begins with a Nothing sentinel
/// so "previous token" checks never go out of range.
/// </summary>
private ScriptOperatorParameters ParseOperatorParameter(ref byte[] bs, ref int pos)
{
ScriptOperatorParameters nParams = new ScriptOperatorParameters();
byte curByte;
// listBrackets holds the listTypes index of each grouping '('. listBracketsCloses holds the index
// of its ')' and stays 0 while the group is open. bracketsCounter is the entry the next grouping
// ')' will close.
System.Collections.Generic.List<int> listBrackets = new System.Collections.Generic.List<int>();
System.Collections.Generic.List<int> listBracketsCloses = new System.Collections.Generic.List<int>();
int bracketsCounter = 0;
System.Collections.Generic.List<ParameterType> listTypes = new System.Collections.Generic.List<ParameterType>();
listTypes.Add(ParameterType.Nothing);
System.Collections.Generic.List<String> listNames = new System.Collections.Generic.List<String>();
// Stack with one entry per open parenthesis: true for a function-call parenthesis, false for a
// grouping one.
System.Collections.Generic.List<bool> listTypeBracket = new System.Collections.Generic.List<bool>();
// Set once a '.' has added the Real type, so the end of the number adds no Integer type.
bool minusInNumber = false;
// Pending unary minus. It is prefixed to the next number or emitted as a "-" operator before a
// name or '('.
bool minusStandsBeforeExpr = false;

int parsingMode = 0; // 0 - normal mode, 1 - string, 2 - decimal number, 3 - hex number, 4 - name
int startOfNameStr = 0;
while (true)
{
curByte = bs[pos];

if (parsingMode == 4)
{
// The byte that ends a name is not consumed here: pos stays put and normal mode below handles it.
if (!isConstVariable(curByte))
{
String strFirst = ScriptEncoding.GetString(bs, startOfNameStr, pos - startOfNameStr);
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
// Only non-keyword words get a Names entry. Keywords are recorded by type alone.
listTypes.Add(ParameterType.Variable);
listNames.Add(strFirst);
}

parsingMode = 0;
}
}

else if (parsingMode == 2)
{
if (curByte == '.')
{
listTypes.Add(ParameterType.Real);
minusInNumber = true;
}
else if (!isDigit(curByte))
{
if (!minusInNumber)
{
listTypes.Add(ParameterType.Integer);

String paramString = ScriptEncoding.GetString(bs, startOfNameStr, pos - startOfNameStr);
if (Settings.RestoreIDs)
{
int paramValue;
if (int.TryParse(paramString, out paramValue))
{
//Anyway, this may have false positives.
if (paramValue >= 0x01010101)
{
byte[] bytes = new byte[6];
bytes[0] = (byte)'\'';
bytes[5] = (byte)'\'';
int byteValue = paramValue / 0x01000000;
bytes[1] = (byte)byteValue;
paramValue -= byteValue * 0x01000000;
byteValue = paramValue / 0x00010000;
bytes[2] = (byte)byteValue;
paramValue -= byteValue * 0x00010000;
byteValue = paramValue / 0x00000100;
bytes[3] = (byte)byteValue;
paramValue -= byteValue * 0x00000100;
bytes[4] = (byte)paramValue;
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
listNames.Add("-" + ScriptEncoding.GetString(bs, startOfNameStr, pos - startOfNameStr));
}
else
{
listNames.Add(ScriptEncoding.GetString(bs, startOfNameStr, pos - startOfNameStr));
}
minusInNumber = false;
}

minusStandsBeforeExpr = false;
parsingMode = 0;
}
}
else if (parsingMode == 3)
{
if (!isHexDigit(curByte))
{
listTypes.Add(ParameterType.HexInteger);
String paramString = ScriptEncoding.GetString(bs, startOfNameStr, pos - startOfNameStr);
// Only up to 8 digits are converted, and an 8-digit value must start at '7' or lower, so the
// result fits a positive int. For example, "1F" gives 15*1 + 1*16 = 31. Other hex values keep a
// "0x" prefix.
if (Settings.RestoreIntegers && paramString.Length <= 8)
{
if (paramString.Length != 8 || paramString[0] <= '7')
{
//SP++ integer hex case restoring
int decVal = 0;
int hexPow = 0;
for (int i = paramString.Length - 1; i >= 0; i--)
{
byte hexChar = (byte)paramString[i];
int valHex;
if (isDigit(hexChar))
{
valHex = hexChar - '0';
}
else if (hexChar >= 'A' && hexChar <= 'F')
{
valHex = hexChar - 'A' + 10;
}
else
{
valHex = hexChar - 'a' + 10;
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

// Skips the pos++ below so the terminating byte is processed in normal mode.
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
// The escaped byte is skipped so an escaped quote does not end the string. The backslash stays in
// the text.
if (curByte == '\\')
{
pos++;
}
else if (curByte == '"')
{
listTypes.Add(ParameterType.String);
String strParamString = ScriptEncoding.GetString(bs, startOfNameStr, pos - startOfNameStr);
if (Settings.RestoreLocaleStrings)
{
strParamString = localeStrings.GetStringFromWE(strParamString);
// A lookup result longer than 600 characters is discarded and the raw text is kept.
if (strParamString.Length > 600) { strParamString = ScriptEncoding.GetString(bs, startOfNameStr, pos - startOfNameStr); }
}
strParamString = '"' + strParamString + '"';
listNames.Add(strParamString);
pos++;
// The closing quote is consumed and curByte reloaded, so the normal-mode checks below see the byte
// after the string.
curByte = bs[pos];
parsingMode = 0;
}
}

// Still inside a token: consume the byte and read the next one.
if (parsingMode != 0)
{
pos++;
continue;
}

// A sign before a name or a parenthesis stays here as a minus operator.
if (minusStandsBeforeExpr && ((isConstVariable(curByte) && !isDigit(curByte)) || curByte == '('))
{
listTypes.Add(ParameterType.Operator);
listNames.Add("-");
minusStandsBeforeExpr = false;
}
if (curByte == ' ' || curByte == 9)
{
pos++;
continue;
}
else if (curByte == '(')
{
// A '(' right after a Variable turns that variable into a function name. Call parentheses are
// never removed later.
if (listTypes[listTypes.Count - 1] == ParameterType.Variable)
{
listTypes[listTypes.Count - 1] = ParameterType.FunctionKey;
listTypes.Add(ParameterType.FuncRoundOpen);
pos++;
listTypeBracket.Add(true);
}
else
{
bracketsCounter = listBrackets.Count;
listBrackets.Add(listTypes.Count);
listBracketsCloses.Add(0);
listTypes.Add(ParameterType.RoundOpen);
pos++;
listTypeBracket.Add(false);
}
}
else if (curByte == ')')
{
if (listTypeBracket[listTypeBracket.Count - 1])
{
listTypes.Add(ParameterType.FuncRoundClose);
}
else
{
// After recording the close, bracketsCounter walks back to the nearest group that is still open
// (close still 0), stopping at entry 0.
listBracketsCloses[bracketsCounter] = listTypes.Count;
for (; bracketsCounter != 0; bracketsCounter--) { if (listBracketsCloses[bracketsCounter] == 0) break; }
listTypes.Add(ParameterType.RoundClose);
}
listTypeBracket.RemoveAt(listTypeBracket.Count - 1);
pos++;
}
else if (curByte == ',')
{
listTypes.Add(ParameterType.Comma);
pos++;
}
else if (curByte == '/' && bs[pos + 1] == '/')
{
// A line comment ends tokenizing. curByte is left on the CR or LF, which passes the check after
// the loop.
while (true)
{
pos++;
curByte = bs[pos];
if (curByte == '\r' || curByte == '\n') { break; }
}
break;
}
else if (isOperator(curByte))
{
// When the previous token's type value is above 20, a sign is treated as unary. Each '-' toggles
// the pending minus, so "--" cancels out, and '+' is dropped.
if (curByte == '-' && (int)listTypes[listTypes.Count - 1] > 20)
{
minusStandsBeforeExpr = !minusStandsBeforeExpr;
pos++;
}
else if (curByte == '+' && (int)listTypes[listTypes.Count - 1] > 20)
{
pos++;
}
else if (bs[pos + 1] == '=')
{
listTypes.Add(ParameterType.Operator);
listNames.Add(ScriptEncoding.GetString(bs, pos, 2));
pos += 2;
}
else
{
// A lone '=' becomes OperatorSet with no Names entry.
if (curByte == '=')
{
listTypes.Add(ParameterType.OperatorSet);
}
else
{
listTypes.Add(ParameterType.Operator);
listNames.Add(ScriptEncoding.GetString(bs, pos, 1));
}
pos++;
}
}
else if (isDigit(curByte))
{
if (curByte == '0')
{
if (bs[pos + 1] == 'x' || bs[pos + 1] == 'X')
{
pos += 2;
// Leading zeros after "0x" are skipped so the pos test above counts significant digits only;
// "0x0000001F" becomes "1F" and then "31". The last digit stays, so "0x0" keeps "0".
while (bs[pos] == 0x30 && isHexDigit(bs[pos + 1])) { pos++; }
startOfNameStr = pos;
parsingMode = 3;
continue;
}
}

startOfNameStr = pos;
parsingMode = 2;
pos++;
}
else if (curByte == '.')
{
startOfNameStr = pos;
listTypes.Add(ParameterType.Real);
minusInNumber = true;
parsingMode = 2;
pos++;
}
else if (curByte == '"')
{
startOfNameStr = pos + 1;
parsingMode = 1;
pos++;
}
else if (curByte == '$')
{
startOfNameStr = pos + 1;
parsingMode = 3;
pos++;
}
else if (curByte == '\'')
{
String charCode;
// A one-character literal like 'A' becomes its byte value in decimal ("65"). Any other form takes
// six bytes as a quoted code.
if (bs[pos + 2] == '\'')
{
listTypes.Add(ParameterType.Integer);
charCode = bs[pos + 1].ToString();
pos += 3;
}
else
{
listTypes.Add(ParameterType.Integer256);
charCode = ScriptEncoding.GetString(bs, pos, 6);
pos += 6;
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
else if (isConstVariable(curByte))
{
startOfNameStr = pos;
parsingMode = 4;
}
else if (curByte == '[')
{
listTypes.Add(ParameterType.VarBracketOpen);
pos++;
}
else if (curByte == ']')
{
listTypes.Add(ParameterType.VarBracketClose);
pos++;
}
else
{
// Any other byte ends the loop. Only CR or LF is accepted below.
break;
}
}
if (curByte != 13 && curByte != 10)
{
throw new System.Exception("!!");
}

// Only one byte is consumed, so for CR LF the LF is left at pos.
pos++;

//Rebuilding expression tree
bool[] isCompareBracketGood = new bool[listBrackets.Count];
// For each grouping pair, the loop counts items between the parentheses, stopping at 2. 'not' is
// not counted. A nested group, a function or an indexed variable is skipped to its closing token
// so it counts as one item. Groups that reach 2 are kept.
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
// This relies on nested groups being recorded in listBrackets right after the outer one, in
// opening order.
j = listBracketsCloses[i + roundBracketsCounter];
roundBracketsCounter++;
}
else if (listTypes[j] == ParameterType.Function)
{
int fBrCounter = 1;
// The token after Function is skipped, then the scan runs to the matching FuncRoundClose.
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
// Parentheses around a single item are blanked to Nothing so the rebuilt script omits them.
listTypes[listBrackets[i]] = ParameterType.Nothing;
listTypes[listBracketsCloses[i]] = ParameterType.Nothing;
}
}
// Only the Nothing sentinel is present, as for a blank or comment-only line.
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
