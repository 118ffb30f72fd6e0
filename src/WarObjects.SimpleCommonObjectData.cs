/*
 * Loads game object data from tables and text profile files into a list of objects, then writes a
 * binary file of the objects that differ from a second reference collection. The constructor walks
 * the file list, reading each file from readFolder if it is present there and from warFolder
 * otherwise. Property values are filled through the property catalogue; table rows create objects,
 * while text blocks only update objects that already exist. Recover pairs each object with a
 * reference parent, then writes the objects whose IDs already exist and the newly added objects in
 * two counted sections. SetDefaultValue must have been called on both collections first.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace w3map_Restorer
{
    internal static partial class WarObjects
    {
        internal abstract partial class SimpleCommonObjectData<T, T2, T3> where T : SimpleCommonObject<T2, T3>
            where T2 : CommonProperty<T3> where T3 : CommonPropertyInfo, new()
        {
            /// <summary>
            /// Reads every file of the kind from readFolder, or else from warFolder, as
            /// LevelObjectData does, but without levels.
            /// </summary>
            public SimpleCommonObjectData(string readFolder, string warFolder, CommonPropertyData<T3> propData)
            {
                // Constr_Init runs before the checks below, which throw if files is empty or
                // WE_file is null.
                Constr_Init();
                objFindByID = new SortedDictionary<string, T>();
                _objects = new List<T>();
                if (files.Length == 0)
                    throw new Exception("Не заданы файлы slk, txt.");
                if (WE_file == null)
                    throw new Exception("Не задан WE файл.");

                for (int i = 0; i < files.Length; i++)
                {
                    string read;
                    // какая папка используется в данный момент
                    if (!File.Exists(readFolder + files[i]))
                    {
                        if (!File.Exists(warFolder + files[i]))
                            throw new Exception("Файл " + warFolder + files[i] + " не найден.");
                        else
                            read = warFolder;
                    }
                    else
                        read = readFolder;

                    // A name ending in 'k', such as one ending in ".slk", is read as a table; any
                    // other name is read as a text profile.
                    if (files[i][files[i].Length - 1] == 'k')
                    {
                        string[,] slkTable = SlkReader.Read(read + files[i], SlkEncoding);
                        // Row 0 holds header names and column 0 holds IDs, so the loops below
                        // start at 1.
                        int countIDs = slkTable.GetUpperBound(0) + 1;
                        int countNames = slkTable.GetUpperBound(1) + 1;
                        // список найденых свойств
                        List<int> slkIndexPropNames = new List<int>();
                        // This list runs in parallel with slkIndexPropNames, so position j pairs a
                        // table column with a catalogue property index.
                        List<int> objPropIndex = new List<int>();
                        for (int iNames = 1; iNames < countNames; iNames++)
                        {
                            int index = propData.GetPropIndexByName(slkTable[0, iNames]);
                            // A column is used only if its header names a known property and the
                            // file name contains that property's InFile followed by ".SLK". The
                            // comparison ignores case, so InFile "Abc" matches "abc.slk".
                            if (index != -1 && files[i].ToUpper().Contains(propData[index].InFile.ToUpper() + ".SLK"))
                            {
                                slkIndexPropNames.Add(iNames);
                                objPropIndex.Add(index);
                            }
                        }
                        // заполнение свойств объекта, если их нету то создание
                        for (int iIDs = 1; iIDs < countIDs; iIDs++)
                        {
                            // Each row with an unseen ID creates and registers a new object, so
                            // only tables add objects.
                            T obj = FindObjectByID(slkTable[iIDs, 0]);
                            if (obj == null)
                            {
                                obj = NewObj(slkTable[iIDs, 0], propData);
                                Add(obj);
                            }
                            for (int j = 0; j < slkIndexPropNames.Count; j++)
                            {
                                string read1 = slkTable[iIDs, slkIndexPropNames[j]];
                                // An empty cell is null and leaves the current value in place; a
                                // table value always goes into parameter 0.
                                if (read1 != null)
                                    obj[objPropIndex[j]][0] = GetValueOnType(propData[objPropIndex[j]].Type, read1);
                            }
                        }
                    }
                    else
                    {
                        TxtReader.TxtFile txtFile = TxtReader.ReadTxt(read + files[i], SlkEncoding);
                        for (int iValues = 0; iValues < txtFile.Count; iValues++)
                        {
                            TxtReader.TxtBlock block = txtFile[iValues];
                            T obj = FindObjectByID(block.ID);
                            // Text blocks update only objects created by earlier tables, which
                            // makes the file order matter. IDs whose length is not 4 are skipped.
                            if (block.ID.Length != 4 || obj == null)
                                continue;
                            for (int iProps = 0; iProps < block.CountProperties; iProps++)
                            {
                                TxtReader.TxtProperty prop = block[iProps];
                                foreach (var indexProp in prop)
                                {
                                    // The lookup first uses the full upper-cased key name, such as
                                    // "REQUIRES1", then falls back to the stem "REQUIRES". Only
                                    // properties whose InFile is "Profile" are taken.
                                    int index = propData.GetPropIndexByName(indexProp.FullName.ToUpper());
                                    if (index == -1)
                                        index = propData.GetPropIndexByName(prop.Name.ToUpper());
                                    if (index == -1 || propData[index].InFile != "Profile")
                                        continue;
                                    CommonPropertyInfo propInfo = propData[index];
                                    // For a property with AllValueParameter, the comma-split parts
                                    // are rejoined into one string for parameter 0, though any
                                    // quotes stay dropped. Otherwise part i goes to parameter i up
                                    // to the smaller count, so 3 declared parameters with 5 given
                                    // parts writes 3.
                                    if (propInfo.AllValueParameter)
                                    {
                                        string buff = indexProp[0];
                                        for (int i1 = 1; i1 < indexProp.CountParameters; i1++)
                                            buff += "," + indexProp[i1];
                                        obj[index][0] = GetValueOnType(propInfo.Type, buff);
                                    }
                                    else
                                        for (int iParam = 0; iParam < propInfo.CountParameters && iParam < indexProp.CountParameters; iParam++)
                                            obj[index][iParam] = GetValueOnType(propInfo.Type, indexProp[iParam]);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// As LevelObjectData.Recover, but only game objects for which Recover_SpecialCondition
            /// holds may be an object's parent.
            /// </summary>
            public void Recover(SimpleCommonObjectData<T, T2, T3> warData, WarFiles.LocaleStrings locStrings, string folder)
            {
                if (!IsSetDefaultValue)
                    throw new Exception("У восстанавливаемых объектов не был вызван метод SetDefaultValue.");
                if (!warData.IsSetDefaultValue)
                    throw new Exception("У объектов, на основе которых восстанавливать, не был вызван метод SetDefaultValue.");
                // objParents[i] is the parent chosen for object i, or null if the object is not
                // written. addID[i] marks objects whose own ID exists in warData.
                T[] objParents = new T[Count];
                bool[] addID = new bool[Count];
                int countNotChange = 0;
                int countAdded = 0;
                for (int i = 0; i < Count; i++)
                {
                    T parentObj = warData.FindObjectByID(this[i].ID);
                    if (parentObj != null)
                    {
                        // An object whose ID exists in warData takes that object as its parent. It
                        // is written only if the special condition holds and GetEqualPoints does
                        // not return -1, which marks an identical object.
                        if (Recover_SpecialCondition(this[i], parentObj) && this[i].GetEqualPoints(parentObj) != -1)
                        {
                            objParents[i] = parentObj;
                            addID[i] = true;
                            countNotChange++;
                        }
                        continue;
                    }
                    // A strict comparison starting at -2 lets any eligible candidate scoring above
                    // -2 win, and on a tie the earlier candidate stays.
                    int maxSame = -2;
                    for (int j = 0; j < warData.Count; j++)
                    {
                        if (!Recover_SpecialCondition(this[i], warData[j]))
                            continue;
                        int sameLevel = this[i].GetEqualPoints(warData[j]);
                        // Объект, совпадающий с объектом игры, не записывается.
                        if (sameLevel == -1)
                        {
                            // A single identical match discards the best candidate found so far
                            // and stops the search, so the object is not written.
                            parentObj = null;
                            break;
                        }
                        if (sameLevel > maxSame)
                        {
                            parentObj = warData[j];
                            maxSame = sameLevel;
                        }
                    }
                    if (parentObj != null)
                    {
                        objParents[i] = parentObj;
                        countAdded++;
                    }
                }
                // если перезапись невозможна, просто выйти
                if (countNotChange == 0 && countAdded == 0)
                    return;
                // вывод данных
                byte[] toData = new byte[4] { 2, 0, 0, 0 };
                // File.Create overwrites any existing output file.
                FileStream fileWrite = File.Create(folder + WE_file);
                fileWrite.Write(toData, 0, 4);
                // Each count equals the number of records that follow it, because both the counts
                // and the writes use the same conditions on objParents and addID.
                fileWrite.Write(Functions.ValueToWE(countNotChange), 0, 4);
                for (int i = 0; i < Count; i++)
                    if (objParents[i] != null && addID[i])
                    {
                        // Each record comes from ToWE, which is given the object, its chosen
                        // parent and the locale strings.
                        byte[] buff = this[i].ToWE(objParents[i], locStrings);
                        fileWrite.Write(buff, 0, buff.Length);
                    }
                fileWrite.Write(Functions.ValueToWE(countAdded), 0, 4);
                for (int i = 0; i < Count; i++)
                    if (objParents[i] != null && !addID[i])
                    {
                        byte[] buff = this[i].ToWE(objParents[i], locStrings);
                        fileWrite.Write(buff, 0, buff.Length);
                    }
                fileWrite.Close();
            }
        }
    }
}
