/*
 * Parses a semicolon-separated text table into a two-dimensional string array. Only records of
 * type B, C and F are read. Their X, Y and K fields give the column, the row and the cell value.
 * The current position carries over between records, so a record may leave out X or Y. Values are
 * collected in parallel lists and then placed in an array sized by the largest coordinates seen.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace w3map_Restorer
{
    /// <summary>
    /// Чтение таблиц SLK.
    /// </summary>
    internal static class SlkReader
    {
        /// <summary>
        /// Returns the table as [row, column]: row 0 holds the header names, column 0 the object
        /// IDs, and an empty cell is null.
        /// </summary>
        public static string[,] Read(string path, Encoding encoding)
        {
            List<int> cellsX = new List<int>();
            List<int> cellsY = new List<int>();
            List<string> values = new List<string>();
            // This is the current position, 1-based as in the file. A C or F record without X or Y
            // reuses it, so "C;K5" after "C;Y3;X2;K1" lands in row 3, column 2.
            int x = 1;
            int y = 1;
            int countX = 0;
            int countY = 0;

            foreach (string line in File.ReadAllLines(path, encoding))
            {
                string[] fields = line.Split(';');
                if (fields[0] != "B" && fields[0] != "C" && fields[0] != "F")
                    continue;
                int recordX = x;
                int recordY = y;
                string value = null;
                for (int i = 1; i < fields.Length; i++)
                {
                    if (fields[i].Length == 0)
                        continue;
                    // This drops the leading field letter, so "X12" gives "12".
                    string data = fields[i].Substring(1);
                    if (fields[i][0] == 'X')
                        recordX = Convert.ToInt32(data);
                    else if (fields[i][0] == 'Y')
                        recordY = Convert.ToInt32(data);
                    else if (fields[i][0] == 'K')
                        value = data;
                }
                countX = Math.Max(countX, recordX);
                countY = Math.Max(countY, recordY);
                // A B record only widens the table bounds; it neither moves the position nor
                // stores a value.
                if (fields[0] == "B")
                    continue;
                x = recordX;
                y = recordY;
                // A record without K still moves the position but adds no cell.
                if (value == null)
                    continue;
                // Значение в кавычках теряет кавычки.
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                    value = value.Substring(1, value.Length - 2);
                cellsX.Add(x);
                cellsY.Add(y);
                values.Add(value);
            }

            // Coordinates are 1-based, so a largest X of 5 gives 5 columns indexed 0 to 4. A later
            // value at the same cell overwrites an earlier one.
            string[,] table = new string[countY, countX];
            for (int i = 0; i < values.Count; i++)
                table[cellsY[i] - 1, cellsX[i] - 1] = values[i];
            return table;
        }
    }
}
