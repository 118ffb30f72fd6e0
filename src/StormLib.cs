using System;
using System.Runtime.InteropServices;

namespace w3map_Restorer {
  /// <summary>
  /// Thin wrappers over the native StormLib library. Every path is marshalled as LPStr, which is an
  /// ANSI string, so names must fit the system ANSI code page.
  /// </summary>
  static class StormLib {
    #region Описание StormLib.dll
    internal const string DLL           = "StormLib.dll";//Строка нужна только для DllImoort'а
    internal const uint   STORMLIB_VERSION        = 0x0815;
    internal const string STORMLIB_VERSION_STRING = "8.21";
    #endregion

    #region Описание функций
    #region Работа с MPQ-архивом
    [DllImport(DLL, EntryPoint = "SFileOpenArchive")]
    private extern static bool SFileOpenArchive(
      [MarshalAs(UnmanagedType.LPStr)]
      string szMpqName,
      uint dwPriority,
      OpenArchiveFlags dwFlags,
      ref IntPtr phMpq
    );
    [DllImport(DLL, EntryPoint = "SFileCloseArchive")]
    private extern static bool SFileCloseArchive(
      IntPtr hMpq
    );

    [DllImport(DLL, EntryPoint = "SFileCreateArchive")]
    private extern static bool SFileCreateArchive(
      [MarshalAs(UnmanagedType.LPStr)]
      string szMpqName,
      CreateArchiveFlags dwFlags,
      uint dwMaxFileCount,
      ref IntPtr phMPQ
    );

    [DllImport(DLL, EntryPoint = "SFileAddListFile")]
    private extern static int SFileAddListFile(
      IntPtr hMpq,
      [MarshalAs(UnmanagedType.LPStr)]
      string listFile);

    [DllImport(DLL, EntryPoint = "SFileSetMaxFileCount")]
    private extern static bool SFileSetMaxFileCount(
      IntPtr hMpq,
      uint dwMaxFileCount
    );
    #endregion

    #region Компактинг архива
    [DllImport(DLL, EntryPoint = "SFileCompactArchive")]
    private extern static bool SFileCompactArchive(
      IntPtr hMpq,
      [MarshalAs(UnmanagedType.LPStr)]
      string szListFile,
      bool bReserved
    );
    #endregion

    #region Проверка есть ли в MPQ-архиве файл
    [DllImport(DLL, EntryPoint = "SFileHasFile")]
    private extern static bool SFileHasFile(
      IntPtr hMpq,
      [MarshalAs(UnmanagedType.LPStr)]
      string szFileName
    );
    #endregion

    #region Экспортиразование файла
    [DllImport(DLL, EntryPoint = "SFileExtractFile")]
    private extern static bool SFileExtractFile(
      IntPtr hMpq,
      [MarshalAs(UnmanagedType.LPStr)]
      string szToExtract,
      [MarshalAs(UnmanagedType.LPStr)]
      string szExtracted,
      uint dwSearchScope
    );
    #endregion

    #region Работа с содержимым архива
    /// <summary>
    /// Returns a search handle that FindNextFile and FindClose expect to receive.
    /// </summary>
    [DllImport(DLL, EntryPoint = "SFileFindFirstFile", CharSet=CharSet.Ansi)]
    private extern static IntPtr SFileFindFirstFile(
      IntPtr hMpq,
      [MarshalAs(UnmanagedType.LPStr)]
      string szMask,
      ref SFILE_FIND_DATA lpFindFileData,
      string szListFile
    );

    [DllImport(DLL, EntryPoint = "SFileFindNextFile")]
    internal extern static bool FindNextFile(
      IntPtr hFind,
      ref SFILE_FIND_DATA lpFindFileData
    );

    [DllImport(DLL, EntryPoint = "SFileFindClose")]
    internal extern static bool FindClose(
      IntPtr hFind
    );
    /// <summary>
    /// The native find record has a fixed layout, which the fields follow in order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SFILE_FIND_DATA {
      /// <summary>
      /// The file name is stored inline as a MAX_PATH-character ANSI buffer (1024 in libstorm's
      /// StormPort.h). It is not a pointer.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
      public string FileName;
      /// <summary>
      /// Unlike FileName, this field is a pointer, into FileName's native buffer; as an IntPtr it is
      /// not freed by the marshaller.
      /// </summary>
      public IntPtr PlainName;
      public uint HashIndex, BlockIndex;
      public uint FileSize, FileFlags, CompSize;
      public uint FileTimeLo, FileTimeHi;
      public uint Locale;
    }
    #endregion

    #region Добавление, удаление, переименование файла
    [DllImport(DLL, EntryPoint = "SFileAddFileEx")]
    internal extern static bool AddFile(
      IntPtr hMpq,
      [MarshalAs(UnmanagedType.LPStr)]
      string szfileName,
      [MarshalAs(UnmanagedType.LPStr)]
      string szArchivedName,
      AddFileFlags addFlags,
      CompressionFlags compressFlags,
      CompressionFlags nextCompressFlags
    );

    [DllImport(DLL, EntryPoint = "SFileRemoveFile")]
    private extern static bool SFileRemoveFile(
      IntPtr hMpq,
      [MarshalAs(UnmanagedType.LPStr)]
      string szFileName,
      uint dwSearchScope
    );
    #endregion
    #endregion
    #region Реализация доп. функций и оболочек функций

    /// <summary>
    /// Путь на диске для StormLib: разделители '\' заменяются на разделитель системы.
    /// </summary>
    internal static string LocalPath(string path) {
      return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
    }

    #region Размер хеш-таблицы
    internal enum HashTableSize : uint {
      Min     = 0x00000004,   //Минимальное количество файлов
      Default = 0x00001000,   //По умолчанию       количество файлов
      Max     = 0x00080000    //Наибольшее         количество файлов
    }
    #endregion

    #region Класс архива
    #region Флаги
    [Flags]
    internal enum OpenArchiveFlags : uint { //dwFlags : 
      BASE_PROVIDER_FILE   = 0x00000000,          //Указывает Storm, что архив есть на жестком диске как файл.
      BASE_PROVIDER_MAP    = 0x00000001,          //Указывает Storm, что архив есть в памяти

      STREAM_FLAG_WRITE_SHARE = 0x00000200,       //Если хоть что-то определено открытие на запись (FILE_WRITE_ACCESS, OPEN_EXISTING)
      MPQ_OPEN_NO_LISTFILE    = 0x00010000,       //Не требует загрузки файла (листфайл - список файлов внутри архива)
      MPQ_OPEN_NO_ATTRIBUTES  = 0x00020000,
      MPQ_OPEN_FORCE_MPQ_V1   = 0x00040000
    }
    #endregion
    /// <summary>
    /// Открывает MPQ-архив, давая файлам для работы его скрытый идентификатор
    /// </summary>
    /// <param name="mpqName">Путь к архиву</param>
    /// <param name="openFlags">Флаги</param>
    /// <param name="mpqID">Идентификатор для работы (в случае ошибки = null)</param>
    /// <returns>Удачно ли произведено открытие архива</returns>
    internal static bool OpenArchive(string mpqName, OpenArchiveFlags openFlags, ref IntPtr mpqID) {
      // Priority 0 is passed on every call, and mpqID receives the native handle.
      return SFileOpenArchive(LocalPath(mpqName), 0, openFlags, ref mpqID);
    }
    /// <summary>
    /// Закрывает MPQ-архив, предварительно обновив listfile
    /// </summary>
    /// <param name="mpqID">Идентификатор MPQ-архива</param>
    /// <returns>Удачно ли произведено закрытие архива</returns>
    internal static bool CloseArchive(IntPtr mpqID) {
      return SFileCloseArchive(mpqID);
    }
    #endregion

    #region Создание MPQ-архива и его стандартного листфайла
    /// <summary>
    /// Флаги для создания архива
    /// </summary>
    [Flags]
    internal enum CreateArchiveFlags : uint {
      ATTRIBUTES     = 0x00100000,//The archive should have attribute files
      ARCHIVE_V1     = 0x00000000 //ARCHIVE_TYPE_MPQ
    }
    /// <summary>
    /// Создает архив
    /// </summary>
    /// <param name="mpqName"> Путь к создаваемому архиву</param>
    /// <param name="createFlags">Флаги</param>
    /// <param name="maxFile">Максимальное количество файлов в архиве</param>
    /// <param name="mpqID">Идентификатор новосозданного архива (null в случае ошибки)</param>
    /// <returns>Удачно ли создан новый архив</returns>
    internal static bool CreateArchive(string mpqName, CreateArchiveFlags createFlags, uint maxFile, ref IntPtr mpqID) {
      // Sizes outside 4..0x80000 throw before the native call, so the library never sees them.
      if (maxFile < (uint)HashTableSize.Min || maxFile > (uint)HashTableSize.Max)
        throw new Exception("Максимальное количество файлов должно быть в диапазоне от " + ((uint)HashTableSize.Min).ToString() + " до " + ((uint)HashTableSize.Max).ToString() + ".");
      return SFileCreateArchive(LocalPath(mpqName), createFlags, maxFile, ref mpqID);
    }
    /// <summary>
    /// Добавляет список файлов к архиву (listfile, (Additional) listfile list)
    /// </summary>
    /// <param name="mpqID">Идентификатор архива</param>
    /// <param name="listFile">Путь к листфайлу</param>
    /// <returns>Удачно ли добавлен лист файлов</returns>
    internal static bool AddListFile(IntPtr mpqID, string listFile) {
      // The native function returns an error code in which 0 means success, so the result is
      // turned into a bool here.
      return SFileAddListFile(mpqID, listFile) == 0;
    }
    /// <summary>
    /// Изменяет максимальное количество файлов в архиве
    /// </summary>
    /// <param name="mpqID">Идентификатор архива</param>
    /// <param name="newMaxFile">Новое возможное количество файлов в архиве</param>
    /// <returns>Удачно ли произведено изменение</returns>
    internal static bool SetMaxFileCount(IntPtr mpqID, uint newMaxFile) {
      // Uses the same range rule as CreateArchive. A value out of range throws instead of
      // returning false.
      if (newMaxFile < (uint)HashTableSize.Min || newMaxFile > (uint)HashTableSize.Max)
        throw new Exception("Максимальное количество файлов должно быть в диапазоне от " + ((uint)HashTableSize.Min).ToString() + " до " + ((uint)HashTableSize.Max).ToString() + ".");
      return SFileSetMaxFileCount(mpqID, newMaxFile);
    }
    #endregion

    #region Компактинг архива
    /// <summary>
    /// Убирает лишние файлы из архива
    /// </summary>
    /// <param name="mpqID">Идентификатор архива</param>
    /// <param name="listFile">Лист файлов оставить в архиве</param>
    /// <returns>Удачно ли закончена операция</returns>
    internal static bool CompactArchive(IntPtr mpqID, string listFile) {
      // The reserved argument is always false.
      return SFileCompactArchive(mpqID, listFile, false);
    }
    #endregion

    #region Проверка файла
    /// <summary>
    /// Проверяет,есть ли внутри архива файл
    /// </summary>
    /// <param name="mpqID">Идентификатор архива</param>
    /// <param name="fileName">Путь к файлу относительно корня архива</param>
    /// <returns>Есть ли файл</returns>
    internal static bool HasFile(IntPtr mpqID, string fileName) {
      return SFileHasFile(mpqID, fileName);
    }
    #endregion

    #region Экспортиразование файла
    /// <summary>
    /// Распаковывает файл из архива
    /// </summary>
    /// <param name="mpqID">Идентификатор архива</param>
    /// <param name="fileName">Путь к файлу относительно корня архива</param>
    /// <param name="extractedFileName">Путь к распакованному файлу</param>
    /// <returns>Удачно ли распакован файл</returns>
    internal static bool ExtractFile(IntPtr mpqID, string fileName, string extractedFileName) {
      // Search scope 0 is always used.
      return SFileExtractFile(mpqID, fileName, LocalPath(extractedFileName), 0);
    }
    #endregion

    #region Получения списка файлов архива

        /// <summary>
        /// Начинает поиск файлов в архиве по заданным параметрам
        /// </summary>
        /// <param name="hMpq">Handle архива</param>
        /// <param name="mask">Маска поиска</param>
        /// <param name="findFileData">Стурктура с найденными данными</param>
        /// <returns>Handle поиска</returns>
    internal static IntPtr FindFirstFile(IntPtr hMpq, string mask, ref SFILE_FIND_DATA findFileData) {
      // A null list file means only the archive's own listfile is searched.
      return SFileFindFirstFile(hMpq, mask, ref findFileData, null);
    }
    /// <summary>
    /// Начинает поиск файлов в архиве по заданным параметрам
    /// </summary>
    /// <param name="hMpq">Handle архива</param>
    /// <param name="mask">Маска поиска</param>
    /// <param name="findFileData">Стурктура с найденными данными</param>
    /// <param name="listFile">Лист файлов для поиска</param>
    /// <returns>Handle поиска</returns>
    internal static IntPtr FindFirstFile(IntPtr hMpq, string mask, ref SFILE_FIND_DATA findFileData, string listFile) {
      return SFileFindFirstFile(hMpq, mask, ref findFileData, listFile);
    }

    #endregion

    #region Удаление и переписывание

    #region Флаги
    /// <summary>
    /// Флаги для настройки способов сжатия файла
    /// </summary>
    [Flags]
    internal enum CompressionFlags : uint {
      HUFFMANN    = 0x00000001,            //1 This file was compressed by Huffmann compression(WAVE files only).
      ZLIB        = 0x00000002,            //2 Deflate (zlib) compression.
      BZIP2       = 0x00000010,            //16 The file is compressed using BZIP2 compression(unsupported by Starcraft prior to somewhere around 1.08)
      PKWARE      = 0x00000008,            //8 The file is compressed using PKWARE Data compression library.
      /// <summary>
      /// This value equals BZIP2 | ZLIB, so flag tests cannot tell LZMA apart from that pair.
      /// </summary>
      LZMA        = 0x00000012,
      SPARSE      = 0x00000020,            //32 The file is compressed using sparse(zero) compression(unsupported by Starcraft prior to version 1.05)
      ADPCM_MONO    = 0x00000040,
      ADPCM_STEREO  = 0x00000080
    }
    /// <summary>
    /// Флаги для добавления файла
    /// </summary>
    [Flags]
    internal enum AddFileFlags : uint {
      COMPRESS = 0x00000200,         //512File is to be compressed when added (blocks are compressed only if their pack is better than before)
      ENCRYPTED = 0x00010000,        //65536File is encrypted
      FIX_KEY = 0x00020000,          //131072 File decryption key has to be fixed according to the position of the file in the archive.
      DELETE_MARKER = 0x02000000,    //33554432 This bit can be set only if MPQ_FILE_EXISTS is set as well
      SECTOR_CRC = 0x04000000,       //67108864 Each compressed block is followed by a CR32 checksum
      SINGLE_UNIT = 0x01000000,      //16777216 File is not separated to sectors. No sector includes multiple chunks?
      REPLACEEXISTING = 0x80000000   //2147483648 This bit is set if the file existed before and we just overwrote the content
    }
    
    #endregion

    #region Удаление файла
    /// <summary>
    /// Удаляет файл из архива
    /// </summary>
    /// <param name="hMpq">Идентификатор архива</param>
    /// <param name="fileName">Путь к файлу относительно корня архива</param>
    /// <returns>Удачно ли произведено удаление файла</returns>
    internal static bool RemoveFile(IntPtr hMpq, string fileName) {
      // Search scope 0, the same as in ExtractFile.
      return SFileRemoveFile(hMpq, fileName, 0);
    }
    #endregion
    #endregion
    #endregion
  }
}
