/*
 * Loads a map-info file named war3map.w3i from a folder into the fields of MapInfo, and writes the
 * fields back out in the same layout. The constructor reads the fields in file order through one
 * shared cursor and a long chain of checked reads, so the first failed read ends parsing and every
 * later field keeps its initializer. The version value chooses between a standard layout (18) and
 * an extended layout (25), and that choice is kept in isStandartMap. Recover walks the same order,
 * with the same branches on isStandartMap. A map that was only partly read is written with its
 * defaults filling the rest.
 */
using System;
using System.IO;

namespace w3map_Restorer
{
    static partial class WarFiles
    {
        internal partial class MapInfo
        {
            private int fileVersion = 18;//Версия файла 18 - стандартный тип, 25 - расширенный
            public bool isStandartMap = true;//Стандартный или нестандартный
            public int editorVersion = 6052;//Версия редактора на момент сохранения
            public string mapName = "Unknow";
            public string mapAutor = "Unknow";
            public string mapDescription = "";
            public string recommentPlayers = "";

            /// <summary>
            /// Filled by the constructor only when the file holds enough bytes past the header
            /// strings. Recover writes it back as-is. Otherwise Recover writes a zero-filled block
            /// of the same count in its place.
            /// </summary>
            private byte[] rawBlock = new byte[HeaderLength];//Байтовый массив из файла

            private int mapFlags = 39956;
            private byte groundType = 76;
            private int campaignBackground = -1;
            private int loadScreenNumber = -1;
            public string loadScreenPath = "";//for extended files
            private string loadScreenText = "";
            private string loadScreenTitle = "";
            private string loadScreenSubtitle = "";
            public string prologScreenPath = "";//for extended files
            private string prologText = "";
            private string prologTitle = "";
            private string prologSubtitle = "";
            private double fogStart = 3000.0;
            private double fogEnd = 5000.0;
            private double fogDensity = 0.5;
            private byte fogAlpha = 255;
            private string soundEnvironment = "";
            private byte waterRed = 255;
            private byte waterGreen = 255;

            private byte waterBlue = 255;

            private byte waterAlpha = 255;
            /// <summary>
            /// Starts with one entry that the constructor fills with placeholder values. Parsing
            /// replaces the array only after a player count passes its bounds check, so a missing
            /// or bad count leaves this single entry to be written.
            /// </summary>
            public MapInfoPlayer[] players = new MapInfoPlayer[1];
            /// <summary>
            /// Same rule as players: the one default clan stays unless a valid clan count is read.
            /// </summary>
            public MapInfoClan[] clans = new MapInfoClan[1];

            public MapInfo(string readFolder)
            {
                // MapInfoPlayer is a struct, so these assignments change the array element in
                // place rather than a copy.
                this.players[0].InternalNumber = 0;
                this.players[0].Type = 1;
                this.players[0].Race = 1;
                this.players[0].Pos = 0;
                this.players[0].Name = "Unknow";
                this.players[0].StartPosX = 0;
                this.players[0].StartPosY = 0;
                this.players[0].LowPrioFlags = 0;
                this.players[0].HighPrioFlags = 0;

                this.clans[0].Flags = 0;
                this.clans[0].Mask = -1;
                this.clans[0].Name = "Unknow";

                // The path is built by plain concatenation, so readFolder must already end with a
                // directory separator. A missing file leaves bytes null, and the whole parse below
                // is skipped.
                byte[] bytes = null;
                if (File.Exists(readFolder + "war3map.w3i"))
                    bytes = File.ReadAllBytes(readFolder + "war3map.w3i");

                int curPos = 0;

                // IsBroken stays true while the fields are being read. If an exception escapes,
                // for example from ReadAllBytes, the object is left marked as broken. Otherwise
                // the flag is cleared at the end.
                IsBroken = true;
                // Each ToSafe* helper is given the same curPos by reference and returns false when
                // it cannot read. Every step below therefore runs only while all earlier reads
                // have succeeded.
                if (bytes != null && Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref fileVersion))
                {
                    // Any version other than 25 is forced to 18 and parsed as standard. A file
                    // reporting version 28, for example, is read with the standard layout and
                    // written back with version 18.
                    if (this.fileVersion == 25)
                        this.isStandartMap = false;
                    else
                        this.fileVersion = 18;

                    // Reads the int that follows the version, then the editor version and the four
                    // header strings. The last test needs strictly more bytes than the raw block
                    // length left after the strings, so at least one byte must follow the block.
                    if (Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref MTkDerRxUcOE6MTkDerRxUcOE7mwFZdgp84aOVAiGtenGy9V8kQAiGtenGy9V8kA) &&
                        Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref editorVersion) &&
                        Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref mapName) &&
                        Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref mapAutor) &&
                        Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref mapDescription) &&
                        Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref recommentPlayers) &&
                        bytes.Length > curPos + n5lfhVY6vWDu4q1GLX4N7f4zC7q1GLX4N7f4zCA3Xb3ksswT3ZTA8qRmsUvwJFfA
                        )
                    {


                        // Copies the block byte by byte without interpreting it. The bounds check
                        // above guarantees that bytes[curPos + i] stays inside the file.
                        for (int i = 0; i < n5lfhVY6vWDu4q1GLX4N7f4zC7q1GLX4N7f4zCA3Xb3ksswT3ZTA8qRmsUvwJFfA; i++)
                        {
                            rawBlock[i] = bytes[curPos + i];
                        }
                        // Set only after the copy, so Recover writes real bytes only when they
                        // were actually read.
                        UVn4kfUB3VaH8kMjRXSnzH4zY7QJdWh1wzgg7pAQJdWh1wzgg7pA09sqPS8BsGfA = true;
                        // The block is not read by a helper, so the cursor is moved past it by
                        // hand.
                        curPos += n5lfhVY6vWDu4q1GLX4N7f4zC7q1GLX4N7f4zCA3Xb3ksswT3ZTA8qRmsUvwJFfA;

                        if (Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref mapFlags) &&
                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref groundType))
                        {

                            // Here the two layouts differ. Standard reads one int into
                            // campaignBackground. Extended reads loadScreenNumber and then a path
                            // string.
                            bool backgroundRead;
                            if (this.isStandartMap)
                            {
                                backgroundRead = Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref campaignBackground);
                            }
                            else
                            {
                                backgroundRead = Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref loadScreenNumber) &&
                                    Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref loadScreenPath);
                            }
                            if (backgroundRead &&
                                Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref loadScreenText) &&
                                Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref loadScreenTitle) &&
                                Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref loadScreenSubtitle))
                            {

                                // The second branch mirrors the first in reverse. Standard now
                                // reads loadScreenNumber. Extended reads a different int and then
                                // the prologue path. So loadScreenNumber sits at a different place
                                // in each layout.
                                bool numberRead;
                                if (this.isStandartMap)
                                {
                                    numberRead = Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref loadScreenNumber);
                                }
                                else
                                {
                                    numberRead = Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref f3qLpaMH24Zf4aP91g9BIOHgZ8aP91g9BIOHgZAeshNbbu5bGtCAiDKTk9l5zT1A);
                                }

                                // For standard maps the short-circuit skips reading
                                // prologScreenPath, so it keeps its empty default.
                                if (numberRead && (this.isStandartMap || Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref prologScreenPath)))
                                {
                                    if (Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref prologText) &&
                                        Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref prologTitle) &&
                                        Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref prologSubtitle))
                                    {

                                        // Standard maps skip this whole group of fog, sound and
                                        // water values. Those fields then keep their initializers,
                                        // for example fogStart 3000.0 and waterAlpha 255.
                                        if (this.isStandartMap ||
                                            (
                                        Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref SrsnsLILmi608iKd6N8y8xIgH8dgjCYkq8dsTaAdgjCYkq8dsTaAb7nYZYPLRT1A) &&
                                            Functions.ConvertWEValue.ToSafeReal(ref bytes, ref curPos, ref fogStart) &&
                                            Functions.ConvertWEValue.ToSafeReal(ref bytes, ref curPos, ref fogEnd) &&
                                            Functions.ConvertWEValue.ToSafeReal(ref bytes, ref curPos, ref fogDensity) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref O6bZ1IxC5Hsg0O6bZ1IxC5Hsg9lc5Hm52OJsTJAgvlycJUPjTmDAgvlycJUPjTmA) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref YPGJf5dDu2Qr1dktOQiSDgeR89dktOQiSDgeR8AXDPkIVoPUDqPATYvR74yRIQI1) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref TYvR74yRIQIi2m0a8rV6EVOWL9pLmqj4REtyeGApLmqj4REtyeGA2pkBYtgRtaCA) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref fogAlpha) &&
                                            Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref HSw0yH9ShIsO4LN3jos3TuV1I9LN3jos3TuV1IAnFn3SgjGiUmwAjBE7cGZG21NA) &&
                                            Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref soundEnvironment) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref WQYbuf2HjOvL6WQYbuf2HjOvL9jH2w0TnVXydzAnciAV1cVFZbHAnciAV1cVFZbA) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref waterRed) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref waterGreen) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref waterBlue) &&
                                            Functions.ConvertWEValue.ToSafeByte(ref bytes, ref curPos, ref waterAlpha))
                                           )
                                        {

                                            int playersCount = 0;
                                            // The count must be non-negative and no larger than
                                            // the number of bytes left. With 200 bytes remaining,
                                            // a count of 1,000,000 is rejected before any array is
                                            // made, and the default single player is kept.
                                            if (Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref playersCount) &&
                                                playersCount >= 0 && playersCount <= bytes.Length - curPos)
                                            {
                                                // A new array of default structs replaces the
                                                // placeholder. Entries not reached by the loop stay
                                                // at their default values, with zero numbers and a
                                                // null Name.
                                                this.players = new MapInfoPlayer[playersCount];
                                                for (int i = 0; i < playersCount; i++)
                                                {
                                                    // Each field is read into a temporary first and
                                                    // stored only after its read succeeds. A failed read
                                                    // breaks out of the loop, leaving that entry partly
                                                    // filled.
                                                    int tempInt = 0;
                                                    string tempString = "";
                                                    double tempDouble = 0;
                                                    if (!Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref tempInt))
                                                        break;
                                                    this.players[i].InternalNumber = tempInt;
                                                    if (!Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref tempInt))
                                                        break;
                                                    this.players[i].Type = tempInt;
                                                    if (!Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref tempInt))
                                                        break;
                                                    this.players[i].Race = tempInt;
                                                    if (!Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref tempInt))
                                                        break;
                                                    this.players[i].Pos = tempInt;
                                                    if (!Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref tempString))
                                                        break;
                                                    this.players[i].Name = tempString;
                                                    // The start position is read as two reals, X then Y,
                                                    // and stored as doubles.
                                                    if (!Functions.ConvertWEValue.ToSafeReal(ref bytes, ref curPos, ref tempDouble))
                                                        break;
                                                    this.players[i].StartPosX = tempDouble;
                                                    if (!Functions.ConvertWEValue.ToSafeReal(ref bytes, ref curPos, ref tempDouble))
                                                        break;
                                                    this.players[i].StartPosY = tempDouble;
                                                    if (!Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref tempInt))
                                                        break;
                                                    this.players[i].LowPrioFlags = tempInt;
                                                    if (!Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref tempInt))
                                                        break;
                                                    this.players[i].HighPrioFlags = tempInt;

                                                }

                                                // After a break in the player loop, the clan count
                                                // is still read from wherever curPos stopped.
                                                int clansCount = 0;
                                                // Uses the same non-negative, remaining-bytes bound
                                                // as the player count. If the check fails, the
                                                // default single clan is kept.
                                                if (Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref clansCount) &&
                                                    clansCount >= 0 && clansCount <= bytes.Length - curPos)
                                                {
                                                    // As with players, clans not reached by the loop
                                                    // stay at default values with a null Name.
                                                    this.clans = new MapInfoClan[clansCount];
                                                    for (int i = 0; i < clansCount; i++)
                                                    {
                                                        int tempInt = 0;
                                                        string tempString = "";
                                                        if (!Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref tempInt))
                                                            break;
                                                        this.clans[i].Flags = tempInt;
                                                        if (!Functions.ConvertWEValue.ToSafeInt(ref bytes, ref curPos, ref tempInt))
                                                            break;
                                                        this.clans[i].Mask = tempInt;
                                                        if (!Functions.ConvertWEValue.ToSafeString(ref bytes, ref curPos, ref tempString))
                                                            break;
                                                        this.clans[i].Name = tempString;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }


                        }
                    }
                }
                // Reached whether parsing finished or stopped early, so it does not show how far
                // the read got.
                IsBroken = false;
            }

            /// <summary>
            /// Writes every field in the order the constructor reads them. That order must stay in
            /// step with the constructor, or a file written here will not read back. The target
            /// file is created or overwritten at recoverFolder plus the file name, so the folder
            /// needs a trailing separator.
            /// </summary>
            public void Recover(string recoverFolder)
            {
                using (FileStream fileStream = File.Create(recoverFolder + "war3map.w3i"))
                {
                // Integer values are written as four-byte fields. String fields are written using
                // whatever length ValueToWE returns.
                fileStream.Write(Functions.ValueToWE(fileVersion), 0, 4);
                fileStream.Write(Functions.ValueToWE(MTkDerRxUcOE6MTkDerRxUcOE7mwFZdgp84aOVAiGtenGy9V8kQAiGtenGy9V8kA), 0, 4);
                fileStream.Write(Functions.ValueToWE(editorVersion), 0, 4);
                byte[] tempWEValue = Functions.ValueToWE(this.mapName);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                tempWEValue = Functions.ValueToWE(this.mapAutor);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                tempWEValue = Functions.ValueToWE(this.mapDescription);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                tempWEValue = Functions.ValueToWE(this.recommentPlayers);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                // Writes the bytes copied during parsing, or the same count of zero bytes when the
                // block was never read.
                if (UVn4kfUB3VaH8kMjRXSnzH4zY7QJdWh1wzgg7pAQJdWh1wzgg7pA09sqPS8BsGfA)
                {
                    fileStream.Write(rawBlock, 0, n5lfhVY6vWDu4q1GLX4N7f4zC7q1GLX4N7f4zCA3Xb3ksswT3ZTA8qRmsUvwJFfA);
                }
                else
                {
                    fileStream.Write(new Byte[HeaderLength], 0, n5lfhVY6vWDu4q1GLX4N7f4zC7q1GLX4N7f4zCA3Xb3ksswT3ZTA8qRmsUvwJFfA);
                }
                fileStream.Write(Functions.ValueToWE(mapFlags), 0, 4);
                fileStream.WriteByte(groundType);
                // Mirrors the first layout branch: standard writes campaignBackground, and
                // extended writes loadScreenNumber followed by its path.
                if (this.isStandartMap)
                    fileStream.Write(Functions.ValueToWE(campaignBackground), 0, 4);
                else
                {
                    fileStream.Write(Functions.ValueToWE(loadScreenNumber), 0, 4);
                    tempWEValue = Functions.ValueToWE(loadScreenPath);
                    fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                }
                tempWEValue = Functions.ValueToWE(loadScreenText);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                tempWEValue = Functions.ValueToWE(loadScreenTitle);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                tempWEValue = Functions.ValueToWE(loadScreenSubtitle);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                // Mirrors the second branch, so in the standard layout loadScreenNumber comes
                // after the load-screen strings.
                if (this.isStandartMap)
                {
                    fileStream.Write(Functions.ValueToWE(loadScreenNumber), 0, 4);
                }
                else
                {
                    fileStream.Write(Functions.ValueToWE(f3qLpaMH24Zf4aP91g9BIOHgZ8aP91g9BIOHgZAeshNbbu5bGtCAiDKTk9l5zT1A), 0, 4);
                    tempWEValue = Functions.ValueToWE(prologScreenPath);
                    fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                }
                tempWEValue = Functions.ValueToWE(prologText);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                tempWEValue = Functions.ValueToWE(prologTitle);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                tempWEValue = Functions.ValueToWE(prologSubtitle);
                fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                // Written only for extended maps, matching the group that standard parsing skips.
                // Each real takes four bytes here.
                if (!this.isStandartMap)
                {
                    fileStream.Write(Functions.ValueToWE(SrsnsLILmi608iKd6N8y8xIgH8dgjCYkq8dsTaAdgjCYkq8dsTaAb7nYZYPLRT1A), 0, 4);
                    fileStream.Write(Functions.ValueToWE(fogStart), 0, 4);
                    fileStream.Write(Functions.ValueToWE(fogEnd), 0, 4);
                    fileStream.Write(Functions.ValueToWE(fogDensity), 0, 4);
                    fileStream.WriteByte(O6bZ1IxC5Hsg0O6bZ1IxC5Hsg9lc5Hm52OJsTJAgvlycJUPjTmDAgvlycJUPjTmA);
                    fileStream.WriteByte(YPGJf5dDu2Qr1dktOQiSDgeR89dktOQiSDgeR8AXDPkIVoPUDqPATYvR74yRIQI1);
                    fileStream.WriteByte(TYvR74yRIQIi2m0a8rV6EVOWL9pLmqj4REtyeGApLmqj4REtyeGA2pkBYtgRtaCA);
                    fileStream.WriteByte(fogAlpha);
                    fileStream.Write(Functions.ValueToWE(HSw0yH9ShIsO4LN3jos3TuV1I9LN3jos3TuV1IAnFn3SgjGiUmwAjBE7cGZG21NA), 0, 4);
                    tempWEValue = Functions.ValueToWE(soundEnvironment);
                    fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                    fileStream.WriteByte(WQYbuf2HjOvL6WQYbuf2HjOvL9jH2w0TnVXydzAnciAV1cVFZbHAnciAV1cVFZbA);
                    fileStream.WriteByte(waterRed);
                    fileStream.WriteByte(waterGreen);
                    fileStream.WriteByte(waterBlue);
                    fileStream.WriteByte(waterAlpha);
                }

                // The count is taken from the array length, so it always matches the number of
                // entries written below.
                fileStream.Write(Functions.ValueToWE(this.players.Length), 0, 4);
                // foreach hands out copies of the structs, which is enough here because they are
                // only read.
                foreach (MapInfoPlayer curPlayer in this.players)
                {
                    fileStream.Write(Functions.ValueToWE(curPlayer.InternalNumber), 0, 4);
                    fileStream.Write(Functions.ValueToWE(curPlayer.Type), 0, 4);
                    fileStream.Write(Functions.ValueToWE(curPlayer.Race), 0, 4);
                    fileStream.Write(Functions.ValueToWE(curPlayer.Pos), 0, 4);
                    tempWEValue = Functions.ValueToWE(curPlayer.Name);
                    fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                    fileStream.Write(Functions.ValueToWE(curPlayer.StartPosX), 0, 4);
                    fileStream.Write(Functions.ValueToWE(curPlayer.StartPosY), 0, 4);
                    fileStream.Write(Functions.ValueToWE(curPlayer.LowPrioFlags), 0, 4);
                    fileStream.Write(Functions.ValueToWE(curPlayer.HighPrioFlags), 0, 4);
                }

                // Clans are written the same way: a count followed by flags, mask and name for
                // each clan.
                fileStream.Write(Functions.ValueToWE(this.clans.Length), 0, 4);
                foreach (MapInfoClan curClan in this.clans)
                {
                    fileStream.Write(Functions.ValueToWE(curClan.Flags), 0, 4);
                    fileStream.Write(Functions.ValueToWE(curClan.Mask), 0, 4);
                    tempWEValue = Functions.ValueToWE(curClan.Name);
                    fileStream.Write(tempWEValue, 0, tempWEValue.Length);
                }

                // After the clans come zero ints that no field feeds. Standard maps get three of
                // them and extended maps get four.
                fileStream.Write(Functions.ValueToWE(0), 0, 4);

                if (!this.isStandartMap)
                    fileStream.Write(Functions.ValueToWE(0), 0, 4);

                fileStream.Write(Functions.ValueToWE(0), 0, 4);
                fileStream.Write(Functions.ValueToWE(0), 0, 4);

                // Closes the stream before the using block disposes it.
                fileStream.Close();
                }
            }


            /// <summary>
            /// A mutable struct holding one player record, in the field order the constructor reads
            /// from the file. Because it is a value type, code that modifies an entry must index
            /// the array directly; changing a copy from foreach or a local variable would not
            /// update players.
            /// </summary>
            public struct MapInfoPlayer
            {
                private int internalNumber;
                private int type;
                private int race;
                private int pos;
                private String name;
                private Double startPosX;
                private Double startPosY;
                private int lowPrioFlags;
                private int highPrioFlags;

                public int InternalNumber { get { return this.internalNumber; } set { this.internalNumber = value; } }
                public int Type { get { return this.type; } set { this.type = value; } }
                public int Race { get { return this.race; } set { this.race = value; } }
                public int Pos { get { return this.pos; } set { this.pos = value; } }
                public String Name { get { return this.name; } set { this.name = value; } }
                public Double StartPosX { get { return this.startPosX; } set { this.startPosX = value; } }
                public Double StartPosY { get { return this.startPosY; } set { this.startPosY = value; } }
                public int LowPrioFlags { get { return this.lowPrioFlags; } set { this.lowPrioFlags = value; } }
                public int HighPrioFlags { get { return this.highPrioFlags; } set { this.highPrioFlags = value; } }
            }
        }
    }
}
