/*
 * Declares the header state of MapInfo: a fixed in-memory header length of 56 bytes, a flag
 * marking the map as damaged, the map version, and the player and force counts. Alongside these
 * sit the editor version bytes and further fields of the same kinds. IsBroken can be read from
 * outside, but only code inside MapInfo can set it.
 */
using System;
using System.Windows.Forms;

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

            public bool IsBroken { get; private set; }                      // Карта повреждена

            /// <summary>
            /// These fields are private and have no accessors in this part, so only MapInfo code
            /// reads or sets them.
            /// </summary>
            private int p_Version;                                          // Версия карты
            private bool p_SavedGameAs;                                     // Ставить SaveGame или нет
            private int p_NumPlayer;                                        // Количество игроков
            private int p_NumForces;                                        // Кол-во групп

            /// <summary>
            /// The editor version is held as separate low and high bytes rather than as one number.
            /// </summary>
            private byte p_EditorVersion_Lo;                                // (var) Version LOW
            private byte p_EditorVersion_Hi;                                // (var) Version HI
            private byte p_UnknownSubVersion1;                              // (var) Subversion
            private byte p_UnknownSubVersion2;                              // (var) Subversion
            private int p_AddEditorVersion;                                 // (var) Доп. версия редактора

            private int MTkDerRxUcOE6MTkDerRxUcOE7mwFZdgp84aOVAiGtenGy9V8kQAiGtenGy9V8kA;
            /// <summary>
            /// Holds the same value as HeaderLength, 56, and follows it if HeaderLength changes.
            /// </summary>
            private const int n5lfhVY6vWDu4q1GLX4N7f4zC7q1GLX4N7f4zCA3Xb3ksswT3ZTA8qRmsUvwJFfA = HeaderLength;
            private bool UVn4kfUB3VaH8kMjRXSnzH4zY7QJdWh1wzgg7pAQJdWh1wzgg7pA09sqPS8BsGfA;
            private int f3qLpaMH24Zf4aP91g9BIOHgZ8aP91g9BIOHgZAeshNbbu5bGtCAiDKTk9l5zT1A;
            private int SrsnsLILmi608iKd6N8y8xIgH8dgjCYkq8dsTaAdgjCYkq8dsTaAb7nYZYPLRT1A;
            private byte O6bZ1IxC5Hsg0O6bZ1IxC5Hsg9lc5Hm52OJsTJAgvlycJUPjTmDAgvlycJUPjTmA;
            private byte YPGJf5dDu2Qr1dktOQiSDgeR89dktOQiSDgeR8AXDPkIVoPUDqPATYvR74yRIQI1;
            private byte TYvR74yRIQIi2m0a8rV6EVOWL9pLmqj4REtyeGApLmqj4REtyeGA2pkBYtgRtaCA;
            private int HSw0yH9ShIsO4LN3jos3TuV1I9LN3jos3TuV1IAnFn3SgjGiUmwAjBE7cGZG21NA;
            private byte WQYbuf2HjOvL6WQYbuf2HjOvL9jH2w0TnVXydzAnciAV1cVFZbHAnciAV1cVFZbA;
        }
    }
}
