using System;
using System.Windows.Forms;
using Buffers;

namespace w3map_Restorer
{
    static partial class WarFiles
    {
        internal partial class MapInfo
        {
            ///////////////////////////////////////////////////////
            // Заголовок
            ///////////////////////////////////////////////////////

            // Длина в памяти заголовка
            private const int HeaderLength = 56;

            /// <summary>
            /// Only set inside MapInfo; callers can read it but not change it.
            /// </summary>
            public bool IsBroken { get; private set; }                      // Карта повреждена

            private int p_Version;                                          // Версия карты
            private bool p_SavedGameAs;                                     // Ставить SaveGame или нет
            private int p_NumPlayer;                                        // Количество игроков
            private int p_NumForces;                                        // Кол-во групп

            /// <summary>
            /// The four bytes and the int after them are the editor version fields. Fields marked
            /// (var) are optional parts of the header.
            /// </summary>
            private byte p_EditorVersion_Lo;                                // (var) Version LOW
            private byte p_EditorVersion_Hi;                                // (var) Version HI
            /// <summary>
            /// Subversion bytes are kept as raw bytes, so they can be written back unchanged.
            /// </summary>
            private byte p_UnknownSubVersion1;                              // (var) Subversion
            private byte p_UnknownSubVersion2;                              // (var) Subversion
            private int p_AddEditorVersion;                                 // (var) Доп. версия редактора
        }
    }
}
