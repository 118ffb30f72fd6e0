using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace w3map_Restorer {
  static class Functions {
    /// <summary>
    /// Shared state set by the last search and read by GetInFind, so GetInFind must run before the
    /// next search call.
    /// </summary>
    private static int findFirst, lastFind;
    private static readonly Encoding ansiEncoding = Encoding.Default;
    /// <summary>
    /// The same arrays are handed out by ValueToWE, so callers must not modify the returned bytes.
    /// </summary>
    private static readonly byte[] zeroNumber      = new byte[4];
    private static readonly byte[] boolTrue        = { 1, 0, 0, 0 };
    private static readonly byte[] valueTypeInt    = { 0, 0, 0, 0 };
    private static readonly byte[] valueTypeReal   = { 1, 0, 0, 0 };
    private static readonly byte[] valueTypeUnreal = { 2, 0, 0, 0 };
    private static readonly byte[] valueTypeString = { 3, 0, 0, 0 };
    
    #region StormLib Implementation Funcs
    #region Копипаста из WinCE.Manager
    #region Массивы байтов
    /// <summary>
    /// Записывается массив targetByteArray в массив byteArraySource с откуда, по счету от 0, index
    /// </summary>
    internal static void InsertBytes(ref byte[] byteArraySource, int startIndex, byte[] targetByteArray) {
      // Throws rather than growing the target array. The source array is never resized.
      if (startIndex + targetByteArray.Length > byteArraySource.Length)
        throw new IndexOutOfRangeException();
      for (int i = 0; i < targetByteArray.Length; i++)
        byteArraySource[startIndex + i] = targetByteArray[i];
    }

    #endregion

    /// <summary>
    /// Проверка последовательности
    /// </summary>
    /// <param name="WEFile">Полный массив, в котором ищется последовательность</param>
    /// <param name="i">Индекс, с какого байта начинать проверку</param>
    /// <param name="sequence">Проверяемая комбинация</param>
    /// <returns>составляет ли WEFile с индекса i последовательность sequence</returns>
    private static bool IsSequenceAt(ref byte[] WEFile, ref int i, byte[] sequence) {
      // Starts at 1 because the caller has already matched the first byte.
      for (int x = 1; x < sequence.Length; x++)
        if (i + x >= WEFile.Length || WEFile[i + x] != sequence[x])
          return false;

      //i - index байта, следующего за последовательностью
      i += sequence.Length;
      return true;
    }

    /// <summary>
    /// Возвращает массив между findFirst и lastFind без преобразования их в значение
    /// </summary>
    internal static string GetInFind(ref byte[] byteArraySource) {
      // Returns the text between the search start and the start of the match, or up to the end of
      // the data when nothing matched.
      return ansiEncoding.GetString(byteArraySource, findFirst, lastFind - findFirst);
    }
    /// <summary>
    /// Returns the 1-based number of the first pattern found at the earliest position, or -1. On
    /// success index points just past the match.
    /// </summary>
    internal static int FindInByteArray(ref byte[] byteArraySource, ref int index, byte[][] targetByteArrays) {
      int WELength = byteArraySource.Length;
      int seekInLength = targetByteArrays.GetUpperBound(0) + 1;
      findFirst = index;
      while (index < WELength) {
        for (int i = 0; i < seekInLength; i++)
          if (byteArraySource[index] == targetByteArrays[i][0] && IsSequenceAt(ref byteArraySource, ref index, targetByteArrays[i])) {
            lastFind = index - targetByteArrays[i].Length;
            return i + 1;
          }
        index++;
      }
      lastFind = WELength;
      return -1;
    }

    /// <summary>
    /// Reads the next run of ASCII digits '0'-'9' and records its span for GetInFind. Stops with
    /// false after consuming a CR or LF, or at the end of the data.
    /// </summary>
    internal static bool FindInByteArrayNumberOrEndLine(ref byte[] byteArraySource, ref int index) {
      int WELength = byteArraySource.Length;
      while (index < WELength) {
        if (byteArraySource[index] >= 48 && byteArraySource[index] <= 57) {
          findFirst = index;
          index++;
          while (index < WELength)
            if (byteArraySource[index] >= 48 && byteArraySource[index] <= 57)
              index++;
            else
              break;
          lastFind = index;
          return true;
        }

        if (byteArraySource[index] == 13 || byteArraySource[index] == 10) {
          index++;
          return false;
        }
        index++;
      }
      return false;
    }

    /// <summary>
    /// Skips spaces and tabs. Returns false only when the end of the data is reached.
    /// </summary>
    internal static bool SkipSpaceChars(ref byte[] byteArraySource, ref int index) {
      int WELength = byteArraySource.Length;
      while (index < WELength)
        if (byteArraySource[index] == 32 || byteArraySource[index] == 9)
          index++;
        else
          return true;
      return false;
    }
    #endregion
  
    /// <summary>
    /// Sorts comma-separated items ordinally by the current culture. For example, "b,a,c" becomes
    /// "a,b,c". An input with no comma, including "", comes back unchanged.
    /// </summary>
    internal static string SortList(string list) {
      List<string> listItem = new List<string>(list.Split(','));
      if (listItem.Count == 1)
        return listItem[0];
      listItem.Sort();
      string result = listItem[0];
      for (int i = 1; i < listItem.Count; i++)
        result += "," + listItem[i];
      return result;
    }

    /// <summary>
    /// Bool is written with the integer tag, and String and List share the string tag. An unlisted
    /// type gives null.
    /// </summary>
    internal static byte[] ValueTypeToWE(ValueType type) {
      switch (type) {
        case ValueType.Bool:
          return valueTypeInt;
        case ValueType.Int:
          return valueTypeInt;
        case ValueType.String:
        case ValueType.List:
          return valueTypeString;
        case ValueType.Real:
          return valueTypeReal;
        case ValueType.Unreal:
          return valueTypeUnreal;
      }
      return null;
    }
    internal static byte[] ValueToWE(bool value) {
      if (value)
        return boolTrue;
      else
        return zeroNumber;
    }
    /// <summary>
    /// Little-endian, built one byte at a time. For example, 300 = 1*256 + 44 gives {44, 1, 0, 0}.
    /// </summary>
    internal static byte[] ValueToWE(int value) {
      if (value == 0)
        return zeroNumber;

      byte[] result = new byte[4];
      if (value > 0) {
        int i = value / 16777216;
        result[3] = (byte)i;
        value -= i * 16777216;

        i = value / 65536;
        result[2] = (byte)i;
        value -= i * 65536;

        i = value / 256;
        result[1] = (byte)i;
        value -= i * 256;

        result[0] = (byte)value;
      } else {
        // Negative values are built from complements of the magnitude less one, the two's
        // complement, so that the top byte is at or near 255.
        value = -value - 1;

        int i = value / 16777216;
        result[3] = (byte)(255 - i);
        value -= i * 16777216;

        i = value / 65536;
        result[2] = (byte)(255 - i);
        value -= i * 65536;

        if (value >= 256) {
          i = value / 256;
          result[1] = (byte)(255 - i);
          value -= i * 256;
        } else
          result[1] = 255;

        result[0] = (byte)(255 - value);
      }
        
      return result;
    }
    internal static byte[] ValueToWE(string value) {
      // One extra zero byte is kept as the terminator. The size comes from the character count, so
      // it assumes one byte per character.
      byte[] arrayMemory = new byte[value.Length + 1];
      InsertBytes(ref arrayMemory, 0, ansiEncoding.GetBytes(value));
      return arrayMemory;
    }
    /// <summary>
    /// Записывает в массив байтов представление в WE-определении value
    /// </summary>
    internal static byte[] ValueToWE(double value) {
      if (value == 0)
        return zeroNumber;
      byte[] result = new byte[4];
      // Rounded to the nearest single first, so the bytes below hold it exactly.
      double valueCopy = Math.Abs((float)value);

      // Finds the largest step, bit = 2*4^(power-64), that does not exceed |value|. The loop
      // overshoots by one step, and power-- undoes it.
      byte power = 1;
      while (2 * Math.Pow(4, power - 64) <= valueCopy)
        power++;
      power--;

      double bit = 2 * Math.Pow(4, power - 64);
      valueCopy -= bit; //Выставлен единичный бит целочисленной части

      // The high bit of result[2] tells whether the remainder lies within the first bit or the
      // second. ToReal reads it back the same way when part3 >= 128.
      if (valueCopy <= bit) { // 00111100 00000000 00000000 00000000 = 1.00 (Real)
        result[2] = (byte)(valueCopy / (bit / 128));
        valueCopy -= result[2] * (bit / 128);
      } else {  // 00111101 00000000 00000000 00000000 = 1.01 (Real)
        valueCopy -= bit;
        result[2] = (byte)(valueCopy / (bit / 64));
        valueCopy -= result[2] * (bit / 64);
        result[2] += 128;
        bit *= 2; // The low bytes count in steps of the doubled bit.
      }

      result[1] = (byte)(valueCopy / (bit / 32768));
      valueCopy -= result[1] * (bit / 32768);

      result[0] = (byte)(valueCopy / (bit / 8388608));
      valueCopy -= result[0] * (bit / 8388608);

      // The top bit of the exponent byte holds the sign. ToReal treats power >= 128 as negative.
      if (value < 0)
        power += 128;

      result[3] = power;
      return result;
    }
    #endregion

    #region Действия с файлами
    #region Извлечение и удаление всех файлов из папки
    /// <summary>
    /// Empties the folder but keeps the folder itself. It throws if anything is still left
    /// afterwards.
    /// </summary>
    internal static void FlushDirectory(string directory) {
      IEnumerable<string> subDirectories = Directory.EnumerateDirectories(directory);
      foreach (string subDirectory in subDirectories)
        Directory.Delete(subDirectory, true);

      IEnumerable<string> files = Directory.EnumerateFiles(directory);
      foreach (string file in files)
        File.Delete(file);

      // A short pause lets pending Windows deletions finish before the recheck. Otherwise entries
      // that are about to disappear could cause a false failure.
      Thread.Sleep(20);
      string[] unDeleted = Directory.GetDirectories(directory);
      string[] unDeletedFiles = Directory.GetFiles(directory);
      if (unDeleted.Length > 0 || unDeletedFiles.Length > 0)
        throw new Exception("Не удается очистить папку " + directory + "\nЗакройте все программы, которые могут использовать файлы внтруи папки.");
    }
    #endregion

    #region Проверка пути внутри папки
    /// <returns>Лежит ли путь path внутри папки folder</returns>
    private static bool IsInsideFolder(string folder, string path) {
      try {
        // An empty folder means the current directory.
        string baseFull = Path.GetFullPath(folder.Length == 0 ? "." : folder);
        // Without a trailing separator, folder is treated as a path prefix, so its parent
        // directory becomes the base.
        if (folder.Length != 0 && !folder.EndsWith("\\") && !folder.EndsWith("/"))
          baseFull = Path.GetDirectoryName(baseFull) ?? baseFull;
        // The separator is appended so that "C:\a" does not count as containing "C:\ab".
        if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
          baseFull += Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
      } catch {
        return false;
      }
    }
    #endregion

    #region Проверка наличия файлов
    /// <returns>Есть ли все файлы из files в папке directory</returns>
    internal static bool HaveFiles(string directory, string[] files) {
      // Names are appended directly, so directory must end with a separator. An empty list gives
      // true.
      foreach (string file in files)
        if (!File.Exists(directory + file))
          return false;
      return true;
    }
    #endregion

    #region Извлечение файла из архива
    internal enum ExtractResult {
      Succes, NotExist, Error
    }
    /// <summary>
    /// Извлекает файл из mpq архива во внешнюю папку.
    /// </summary>
    /// <param name="mpqID">Handle mpq архива</param>
    /// <param name="extractFolder">Путь к папке</param>
    /// <param name="file">Извлекаемый файл (относительный путь)</param>
    /// <param name="replace">Перезаписать файл, если он есть?</param>
    /// <returns>Extracted - величина true, если файл извлечен; 
    ///  NotExended -- file не существует
    ///  Error -- произошла ошибка</returns>
    internal static ExtractResult ExtractFile(IntPtr mpqID, string extractFolder, string file, bool replace) {
      // A missing file is reported as NotExist before any path check.
      if (!StormLib.HasFile(mpqID, file))//Проверка на наличие файла
        return ExtractResult.NotExist;
      if (!IsInsideFolder(extractFolder, extractFolder + file))
        return ExtractResult.Error;
      // An existing file counts as success when replace is false, even though it was not
      // re-extracted.
      if (File.Exists(extractFolder + file) && !replace)//Если файл есть, и он не имеет смысла заменять
        return ExtractResult.Succes;

      // The scan starts before the last character, so a trailing backslash is ignored. index ends
      // at the last separator, or at 0 if there is none.
      int index = file.Length - 2;
      for (;file[index] != '\\' && index != 0; index--);
      if (index != 0) {
        string folderPath = extractFolder + file.Substring(0, index + 1);
        if (!Directory.Exists(folderPath))
          try {
            Directory.CreateDirectory(folderPath);
          } catch { return ExtractResult.Error; }
      }

      if (StormLib.ExtractFile(mpqID, file, extractFolder + file))
        return ExtractResult.Succes;
      return ExtractResult.Error;
    }
    /// <summary>
    /// Извлекает файлы из mpq архива во внешнюю папку.
    /// </summary>
    /// <param name="mpqID">Handle mpq архива</param>
    /// <param name="extractFolder">Путь к папке</param>
    /// <param name="files">Массив путей к извлекаемым файлу (относительный путь)</param>
    /// <param name="replace">Перезаписать файл, если он есть?</param>
    /// <returns>Extracted - величина true, если файл извлечен; 
    ///  NotExended -- file не существует
    ///  Error -- произошла ошибка</returns>
    internal static ExtractResult ExtractFiles(IntPtr mpqID, string extractFolder, string[] files, bool replace) {
      // The worst result wins: Error over NotExist over Succes. All files are still attempted.
      ExtractResult state = ExtractResult.Succes;
      foreach (string file in files)
        switch (ExtractFile(mpqID, extractFolder, file, replace)) {
          case ExtractResult.NotExist:
            if (state == ExtractResult.Error) continue;
            state = ExtractResult.NotExist;
            continue;
          case ExtractResult.Error:
            state = ExtractResult.Error;
            continue;
        }
      return state;
    }
    #endregion

    #region Удаление временных файлов
    internal static void RemoveFile(string file) {
      if (File.Exists(file))
        File.Delete(file);
    }
    internal static void RemoveFiles(string folder, string[] files) {
      // Files resolving outside the folder are skipped without notice.
      foreach (string file in files)
        if (IsInsideFolder(folder, folder + file))
          RemoveFile(folder + file);
    }
    #endregion
    #endregion
    internal static class ConvertWEValue {
      public static double ToReal(ref byte[] WEFile, ref int index) {
        byte part1 = WEFile[index]; byte part2 = WEFile[index + 1]; byte part3 = WEFile[index + 2]; byte power = WEFile[index + 3];
        // The top bit of the exponent byte is the sign. Each step of the exponent multiplies the
        // scale by 4, and the top bit of part3 doubles it.
        double result = 2 * Math.Pow(4, power >= 128 ? power - 192 : power - 64) * (part3 >= 128 ? 2 : 1);
        result = ((part1 * result / 8388608 + part2 * result / 32768 + (part3 & 127) * result / 128 + result) * (power >= 128 ? -1 : 1));
        index += 4;

        // Rounded to 2 decimals, so the read value may differ slightly from the stored bits.
        return Math.Round(result, 2);
      }
      public static string ToString(ref byte[] WEFile, ref int index, bool isList) {
        // A leading zero byte is an empty string that takes up one byte.
        if (WEFile[index] == 0) {//Если длина строки = 0 байт
          index++;
          return "";
        }

        int i = index + 1;
        while(WEFile[i] != 0)
          i++;//Определяется длина строки
        string result = ansiEncoding.GetString(WEFile, index, i - index);
        // index moves past the terminating zero.
        index = i + 1;

        if (isList)
          return SortList(result);
        return result;
      }
      /// <summary>
      /// Reads a fixed 4-character code with no terminator.
      /// </summary>
      public static string ToString(ref byte[] WEFile, ref int index) {//Используется для типов variable, function и т.п.
        index += 4;
        return ansiEncoding.GetString(WEFile, index - 4, 4);
      }
      public static bool ToBool(ref byte[] WEFile, ref int index) {
        index += 4;
        // Only a first byte of 1 means true. Any other value, such as 2, reads as false.
        if (WEFile[index - 4] == 1)
          return true;
        return false;
      }
      public static int ToInt(ref byte[] WEFile, ref int index) {
        byte part1 = WEFile[index]; byte part2 = WEFile[index + 1]; byte part3 = WEFile[index + 2]; byte part4 = WEFile[index + 3];
        index += 4;
        // For example, the bytes {44, 1, 0, 0} give 300.
        if (part4 <= 128)
          return part1 + (part2 * 256) + (part3 * 65536) + (part4 * 16777216);
        return -(256 - part1 + (255 - part2) * 256 + (255 - part3) * 65536 + (255 - part4) * 16777216);
      }
      public static bool ToSafeReal(ref byte[] WEFile, ref int index, ref double valueWrite) {
        // The Safe readers return false and leave index unchanged when fewer than 4 bytes remain.
        if (WEFile.Length < index + 4)
          return false;
        valueWrite = ToReal(ref WEFile, ref index);
        return true;
      }
      public static bool ToSafeBool(ref byte[] WEFile, ref int index, ref bool valueWrite) {
        if (WEFile.Length < index + 4)
          return false;
        valueWrite = ToBool(ref WEFile, ref index);
        return true;
      }
      public static bool ToSafeInt(ref byte[] WEFile, ref int index, ref int valueWrite) {
        if (WEFile.Length < index + 4)
          return false;
        valueWrite = ToInt(ref WEFile, ref index);
        return true;
      }
      public static bool ToSafeCode(ref byte[] WEFile, ref int index, ref string valueWrite) {
      if (WEFile.Length < index + 4) 
        return false;
      
      valueWrite = ansiEncoding.GetString(WEFile, index, 4);
      index += 4;
      return true;
      }
      public static bool ToSafeString(ref byte[] WEFile, ref int index, ref string valueWrite) {
        int i = index - 1;
        do {
          i++;
          // Returns false with index unchanged if there is no terminating zero before the end.
          if (i >= WEFile.Length)
            return false;
        } while (WEFile[i] != 0);
        valueWrite = ansiEncoding.GetString(WEFile, index, i - index);
        index = i + 1;
        return true;
      }
      public static bool ToSafeByte(ref byte[] WEFile, ref int index, ref byte valueWrite) {
        if (WEFile.Length <= index)
          return false;
        valueWrite = WEFile[index];
        index++;
        return true;
      }
    }
  }
}
