/*
 * Loads numbered text entries from war3map.wts in a folder and keeps them in two maps: one from
 * index to text, and a reverse one from text to index. The constructor scans the raw bytes for
 * each "STRING" marker, reads its number, takes the text between curly braces and trims the line
 * breaks around it. Callers then read or replace entries through the indexer, or add them with Add
 * or AddInFree. They can also turn "TRIGSTR_" references into text, or build such references as
 * bytes. WriteFile writes every entry back in the same block layout, in ascending index order.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace w3map_Restorer
{
    static partial class WarFiles
    {
        //////////////////////////////////////////////////////////////////////////////
        // Класс, описывающий строки (Файл war3map.wts)
        //////////////////////////////////////////////////////////////////////////////
        internal class LocaleStrings : IEnumerable
        {
            // Файл, откуда берем строки
            private const string FETCH_FILE = "war3map.wts";

            // Кодировка файла строк
            public static System.Text.Encoding TextEncoding = System.Text.Encoding.UTF8;

            // Декремент для свободной ячейки
            private int id_FreeIndexStrings = 0;

            // Строки
            private SortedDictionary<int, string> dos_Strings = new SortedDictionary<int, string>();

            // Индексы по тексту строк
            private SortedDictionary<string, int> dos_IndexByString = new SortedDictionary<string, int>();

            // Конструктор
            public LocaleStrings(string readFolder)
            {
                // Файла нет - скипаем
                if (!File.Exists(readFolder + FETCH_FILE))
                    return;

                // The scan works on raw bytes, so the markers are kept as byte arrays: a line end
                // matches either a lone CR or a CR LF pair, and the braces are the bytes of '{'
                // and '}'.
                byte[] CR = new byte[] { 13 };
                byte[] CRLF = new byte[] { 13, 10 };
                byte StartBracket = 0x7b;
                byte CloseBracket = 0x7d;

                // Each search takes an array of patterns, and "STRING" is encoded with
                // TextEncoding so it matches the file's own bytes.
                byte[][] FindString = { TextEncoding.GetBytes("STRING") };
                byte[][] FindLineEnd = { CR, CRLF };

                byte[][] FindStartBracket = { new byte[] { StartBracket } };
                byte[][] FindCloseBracket = { new byte[] { CloseBracket } };

                char CharCR = '\r';
                char CharLF = '\n';

                // readFolder is joined to the file name by plain concatenation, so it has to end
                // with a path separator; a missing file leaves both maps empty through the early
                // return above.
                byte[] fileBytes = File.ReadAllBytes(readFolder + FETCH_FILE);
                int count = fileBytes.Length;

                // Сначала распаковываем строки
                for (int i = 0; i < count; )
                    if (Functions.FindInByteArray(ref fileBytes, ref i, FindString) == 1)
                    {
                        // Ищем начало строчки
                        i++;

                        // Пропускаем пробелы, переходим на начало
                        if (!Functions.FindInByteArrayNumberOrEndLine(ref fileBytes, ref i))
                            continue;

                        // Получаем число
                        int number = Convert.ToInt32(Functions.GetInFind(ref fileBytes));

                        // Строка, которую ищем
                        string str = null;

                        // GetInFind is asked for the text only when a line end, an opening brace
                        // and a closing brace follow the number in that order; otherwise the entry
                        // is skipped.
                        if (
                            (Functions.FindInByteArray(ref fileBytes, ref i, FindLineEnd) != -1) &&
                            (Functions.FindInByteArray(ref fileBytes, ref i, FindStartBracket) == 1) &&
                            (Functions.FindInByteArray(ref fileBytes, ref i, FindCloseBracket) != -1)
                            )
                            str = Functions.GetInFind(ref fileBytes);

                        // Если строчка ненайдена - на очередную итерацию
                        if (str == null)
                            continue;

                        // Leading CR and LF characters are skipped one by one; for "\r\nHello\r\n"
                        // (length 9), i1 stops at 2.
                        int i1 = 0;
                        for (; i1 < str.Length; i1++)
                            if (str[i1] != CharCR && str[i1] != CharLF)
                                break;

                        // A trailing LF is taken as the end of a CR LF pair, so two characters are
                        // dropped: in the same example i2 goes from 8 to 6, and Substring(2, 5)
                        // gives "Hello".
                        int i2 = str.Length - 1;
                        if (i2 >= 0 && str[i2] == CharLF)
                            i2 -= 2;

                        // When the text holds only line breaks, such as "\r\n", i1 is 2 and i2 is
                        // -1, so the entry is stored as an empty string.
                        if (i1 <= i2)
                            str = str.Substring(i1, i2 - i1 + 1);
                        else
                            str = "";

                        // With a repeated index, the first entry in the file wins and later ones
                        // are ignored. Loaded strings never go into the reverse lookup, so
                        // HaveStringValue only sees strings added or set later.
                        if (!dos_Strings.ContainsKey(number))
                            dos_Strings.Add(number, str);
                    }
            }

            // Для индексера
            public string this[int index]
            {
                get
                {
                    // A missing index reads as an empty string instead of throwing, so callers can
                    // look up any number.
                    if (!HaveString(index))
                        return "";
                    return this.dos_Strings[index];
                }
                set
                {
                    // The reverse lookup drops the old text of this index and takes the new one.
                    if (HaveString(index) && HaveStringValue(dos_Strings[index]) && dos_IndexByString[dos_Strings[index]] == index)
                        dos_IndexByString.Remove(dos_Strings[index]);
                    // The dictionary indexer adds a new index or replaces the text of an existing
                    // one.
                    this.dos_Strings[index] = value;
                    // If another index already owns the new text, the reverse lookup keeps
                    // pointing at that other index.
                    if (!HaveStringValue(value))
                        dos_IndexByString.Add(value, index);
                }
            }

            // Добавить в
            public void Add(int index, string value)
            {
                // SortedDictionary.Add throws on an index that is already present, so the indexer
                // must be used to replace entries; for repeated text the reverse lookup keeps the
                // first index that used it.
                dos_Strings.Add(index, value);
                if (!dos_IndexByString.ContainsKey(value))
                    dos_IndexByString.Add(value, index);
            }

            // Добавить свободную строку
            public int AddInFree(string value)
            {
                // The counter starts at zero and only moves upward: with indices 0, 1 and 3 taken,
                // the first call returns 2, and the next call skips 2 and 3 and returns 4.
                while (dos_Strings.ContainsKey(id_FreeIndexStrings))
                    id_FreeIndexStrings++;

                Add(id_FreeIndexStrings, value);

                return id_FreeIndexStrings;
            }

            // Проверка на наличие в строках определенного индекса
            public bool HaveString(int index)
            {
                return dos_Strings.ContainsKey(index);
            }

            // Проверка на наличие строки с определенным текстом
            public bool HaveStringValue(string str)
            {
                return dos_IndexByString.ContainsKey(str);
            }

            // Получить индекс по тексту строки
            public int GetIndexByString(string str)
            {
                // Throws KeyNotFoundException for text that is not in the reverse lookup, so check
                // with HaveStringValue first; entries loaded from the file are not there.
                return dos_IndexByString[str];
            }

            // Для перегона строк
            public IEnumerator GetEnumerator()
            {
                // Yields only the texts, in ascending index order, because SortedDictionary keeps
                // its keys sorted.
                foreach (KeyValuePair<int, string> any in dos_Strings)
                    yield return any.Value;
            }

            /// <summary>
            /// Записываем строки на диск
            /// </summary>
            public void WriteFile(string folder)
            {
                // Each entry is written as the block "STRING n", CR LF, "{", CR LF, the text, CR
                // LF, "}", CR LF, CR LF.
                byte[] Imp = TextEncoding.GetBytes("STRING");

                byte SPACE = 0x20;
                byte StBracket = 0x7b;
                byte ClBracket = 0x7d;

                byte[] CRLF = new byte[] { 13, 10 };

                // File.Create replaces any existing file, and folder is concatenated the same way
                // as in the constructor.
                FileStream file = File.Create(folder + FETCH_FILE);
                foreach (KeyValuePair<int, string> any in dos_Strings)
                {
                    file.Write(Imp, 0, Imp.Length);
                    file.WriteByte(SPACE);
                    byte[] stxt = TextEncoding.GetBytes(any.Key.ToString());
                    file.Write(stxt, 0, stxt.Length);

                    // The CR LF after "{" and before "}" are the line breaks the constructor trims
                    // when reading, so an entry such as "Hello" reads back unchanged.
                    file.Write(CRLF, 0, CRLF.Length);
                    file.WriteByte(StBracket);
                    file.Write(CRLF, 0, CRLF.Length);

                    // Encoding.GetBytes adds no byte order mark, so each chunk holds only the
                    // encoded characters.
                    byte[] txt = TextEncoding.GetBytes(any.Value);
                    file.Write(txt, 0, txt.Length);

                    file.Write(CRLF, 0, CRLF.Length);
                    file.WriteByte(ClBracket);
                    file.Write(CRLF, 0, CRLF.Length);
                    file.Write(CRLF, 0, CRLF.Length);
                }
                file.Close();
            }

            //////////////////////////////////////////////////////////
            // Работа со строками редактора
            //////////////////////////////////////////////////////////

            // Получить по "TRIGSTR_XXX" "текст"
            public string GetStringFromWE(string str)
            {
                // A reference is recognized by the eight characters "TRIGSTR_" at the start;
                // anything else comes back unchanged.
                if ((str.Length >= 8) && (str[0] == 'T') && (str.Substring(1, 7) == "RIGSTR_"))
                {
                    int index = 8;
                    // Digits have the codes 48 to 57, and the scan stops at the first other
                    // character, so "TRIGSTR_012x" yields "012" and entry 12.
                    for (; index < str.Length; index++)
                        if ((byte)str[index] < 48 || (byte)str[index] > 57)
                            break;
                    // At least one digit must follow the prefix, because Convert.ToInt32 throws a
                    // FormatException on an empty string; an unknown number gives "" through the
                    // indexer.
                    return this[Convert.ToInt32(str.Substring(8, index - 8))];
                }
                return str;
            }

            // Получить string для записи
            public static byte[] MakeStringForWE(int index)
            {
                // One byte more than the text is allocated, and new arrays are zero-filled, so the
                // reference ends with a zero byte: index 15 gives 8 + 2 + 1 = 11 bytes,
                // "TRIGSTR_15" followed by 0.
                int len = "TRIGSTR_".Length + index.ToString().Length + 1;
                byte[] byt = new byte[len];

                Functions.InsertBytes(ref byt, 0, TextEncoding.GetBytes("TRIGSTR_"));
                // The number goes right after the eight prefix bytes.
                Functions.InsertBytes(ref byt, "TRIGSTR_".Length, TextEncoding.GetBytes(index.ToString()));

                return byt;
            }
        }
    }
}
