using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;

namespace w3map_Restorer
{
    internal static partial class WarObjects
    {
        /// <summary>
        /// Positions in the array returned by GetIndexs. Each constant is the place of its header
        /// name in ArrayMetaDataNames, and the array element at that place holds the table column
        /// where that header was found, so metaFieldPos[Slk] is the column headed SLK. The values
        /// must stay in the same order as ArrayMetaDataNames.
        /// </summary>
        private const int ID = 0;
        private const int Field = 1;
        private const int Slk = 2;
        private const int Index = 3;
        private const int Type = 4;
        private const int StringExt = 5;
        private const int CaseSens = 6;
        private const int Repeat = 7;
        private const int Data = 8;
        private const int AppendIndex = 9;
        private const int UseSpecific = 10;
        private const int NotSpecific = 11;

        /// <summary>
        /// One encoding serves for reading every SLK and TXT file, for turning IDs and strings into
        /// bytes in the ToWE methods, and for the type-3 branch of the ReadWE methods. Text read
        /// and text written therefore go through the same code page, and changing this field
        /// changes both directions at once.
        /// </summary>
        private static Encoding SlkEncoding = Encoding.Default;

        /// <summary>
        /// Header names that GetIndexs compares with header cells after uppercasing them, so every
        /// entry here must be uppercase. Their order gives the constants ID to NotSpecific their
        /// meaning.
        /// </summary>
        private static string[] ArrayMetaDataNames =
        {"ID", "FIELD", "SLK", "INDEX", "TYPE", "STRINGEXT", "CASESENS", "REPEAT", "DATA", "APPENDINDEX", "USESPECIFIC", "NOTSPECIFIC" };
        /// <summary>
        /// Number of header names, used to size the array that GetIndexs returns.
        /// </summary>
        private static int CountMetaDataNames = ArrayMetaDataNames.Length;

        /// <summary>
        /// Only the exact text "1", once surrounding white space is removed, counts as true;
        /// "true", "2", "0" and the empty string all give false. The argument must not be null,
        /// since Trim is called on it. The doodad and ability SLK readers turn null cells into ""
        /// before calling, and the upgrade reader skips null cells.
        /// </summary>
        static bool isTrue(string value)
        {
            value = value.Trim();
            if (value == "1")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Text of zero or one character is returned unchanged, and anything longer is passed
        /// through Functions.SortList. Every List value read from SLK or TXT text goes through
        /// here, so list values from different files are stored in the same form before they are
        /// compared.
        /// </summary>
        static string SortValue(string value)
        {
            if (value.Length <= 1)
                return value;
            return Functions.SortList(value);
        }
        /// <summary>
        /// Empty text and a lone "-" map to 0 before any parsing. Other text goes to int.TryParse
        /// under the current culture, which leaves 0 behind when parsing fails, so " 7 " gives 7
        /// while "7a" or "3.5" give 0.
        /// </summary>
        static int convertInt(string value)
        {
            value = value.Trim();
            if (value.Length == 0 || value == "-")
                return 0;
            int valueInt;
            int.TryParse(value, out valueInt);
            return valueInt;
        }
        /// <summary>
        /// Turns the first '.' into ',' and parses with ',' as the decimal separator, whatever the
        /// culture. For example, "1.5" becomes "1,5", which reads as 1.5. Empty text, "-" and
        /// unparsable text all give 0.
        /// </summary>
        static double convertReal(string value)
        {
            value = value.Trim();
            if (value.Length == 0 || value == "-")
                return 0.0;
            // Only the first '.' is replaced. "1.2.3" becomes "1,2.3", which the parse below
            // rejects, so the result is 0.
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '.')
                {
                    value = value.Substring(0, i) + ',' + value.Substring(i + 1, value.Length - i - 1);
                    break;
                }
            }
            double valueReal;
            double.TryParse(value, NumberStyles.Float, new NumberFormatInfo { NumberDecimalSeparator = "," }, out valueReal);
            return valueReal;
        }

        /// <summary>
        /// Converts raw SLK or TXT text into the boxed value kept in a parameter slot. Bool becomes
        /// bool, Int becomes int, Real and Unreal both become double, List goes through SortValue,
        /// and String is kept as is. Any other enum value throws an exception instead of leaving
        /// the slot empty.
        /// </summary>
        static object GetValueOnType(ValueType propType, string value)
        {
            switch (propType)
            {
                case ValueType.Bool:
                    return isTrue(value);
                case ValueType.Int:
                    return convertInt(value);
                case ValueType.String:
                    return value;
                case ValueType.Real:
                case ValueType.Unreal:
                    return convertReal(value);
                case ValueType.List:
                    return SortValue(value);
                default:
                    throw new Exception("Неизвестный тип.");
            }
        }
        /// <summary>
        /// Maps the TYPE column of a metadata row to one of the five storage kinds used for reading
        /// and writing. Many game-specific type names collapse into Int, List or String. A name
        /// that is not listed here throws with that name in the message, which stops the whole
        /// catalog constructor.
        /// </summary>
        static ValueType GetValueType(string strVal)
        {
            switch (strVal)
            {
                case "bool":
                    return ValueType.Bool;
                case "int":
                case "deathType":
                case "versionFlags":
                case "teamColor":
                case "attackBits":
                case "channelType":
                case "channelFlags":
                case "morphFlags":
                case "detectionType":
                case "stackFlags":
                case "interactionFlags":
                case "fullFlags":
                case "silenceFlags":
                case "spellDetail":
                case "defenseTypeInt":
                case "pickFlags":
                    return ValueType.Int;
                case "stringList":
                case "unitList":
                case "abilityList":
                case "techList":
                case "itemList":
                case "intList":
                case "upgradeList":
                case "modelList":
                case "heroAbilityList":
                case "pathingListRequire":
                case "tilesetList":
                case "targetList":
                case "pathingListPrevent":
                case "unitClass":
                case "lightningList":
                case "buffList":
                case "effectList":
                    return ValueType.List;
                case "string":
                case "armorType":
                case "itemClass":
                case "abilCode":
                case "model":
                case "icon":
                case "soundLabel":
                case "char":
                case "defenseType":
                case "attributeType":
                case "regenType":
                case "aiBuffer":
                case "moveType":
                case "shadowTexture":
                case "shadowImage":
                case "unitSound":
                case "attackType":
                case "weaponType":
                case "combatSound":
                case "unitRace":
                case "pathingTexture":
                case "uberSplat":
                case "texture":
                case "destructableCategory":
                case "orderString":
                case "unitCode":
                case "upgradeClass":
                case "upgradeEffect":
                case "doodadCategory":
                case "lightningEffect":
                case "upgradeCode":
                    return ValueType.String;
                case "real":
                    return ValueType.Real;
                case "unreal":
                    return ValueType.Unreal;
                default:
                    throw new Exception("Метод \"GetValueType\" - Неизвестный тип " + strVal);
            }
        }

        /// <summary>
        /// Returns true only when the text parses to a non-zero integer. Null, empty, non-numeric
        /// text and "0" all give false, because TryParse leaves 0 behind when it fails. The
        /// catalogs use it as a general non-zero test for the STRINGEXT, CASESENS, APPENDINDEX and
        /// REPEAT columns, not just for APPENDINDEX.
        /// </summary>
        private static bool CheckAppendIndex(string text)
        {
            if (text == null)
                return false;
            int appendIndex;
            int.TryParse(text, out appendIndex);
            if (appendIndex == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Integer form of the same non-zero test.
        /// </summary>
        private static bool CheckAppendIndex(int appendIndex)
        {
            if (appendIndex == 0)
                return false;
            return true;
        }

        /// <summary>
        /// For each name in ArrayMetaDataNames, finds the metadata column whose header cell in row
        /// 0 matches it after uppercasing. A name with no matching header keeps the default 0 and
        /// therefore reads from column 0. A name that heads two columns ends up with the later one,
        /// because the left-to-right scan overwrites. The table is passed by reference but is not
        /// changed.
        /// </summary>
        private static int[] GetIndexs(ref string[,] slkTable)
        {
            // Every slot starts at 0, the value that stays for names with no header.
            int[] metaFieldPos = new int[CountMetaDataNames];

            int countFields = slkTable.GetLength(1);
            string valueCell;
            for (int i = 0; i < countFields; i++)
            {
                // Header cells are uppercased before matching, so "Field" and "FIELD" both match.
                valueCell = slkTable[0, i].ToUpper();
                for (int j = 0; j < CountMetaDataNames; j++)
                {
                    if (valueCell == ArrayMetaDataNames[j])
                    {
                        metaFieldPos[j] = i;
                        break;
                    }
                }
            }

            return metaFieldPos;
        }

        // Чтение слк мета-данных общих параметров
        internal class UnitPropertyData : CommonPropertyData<UnitPropertyInfo>
        {
            /// <summary>
            /// Runs after the base constructor has read the metadata table, so the extra unitClass
            /// property is appended at the end of the catalog. Add registers it by name only and
            /// leaves the parameter-ID map untouched, so GetPropIndexByParamID never finds "bcls"
            /// and ReadWE reads past records with that ID. With Compare and Write false it is never
            /// counted by GetEqualPoints and never written, so CountCompareProperty needs no
            /// change. Add throws if the metadata already produced a property named unitClass.
            /// </summary>
            public UnitPropertyData(string folder) : base(folder)
            {
                UnitPropertyInfo unitClassPropInfo = new UnitPropertyInfo();
                unitClassPropInfo.AllValueParameter = true;
                unitClassPropInfo.CaseSensetive = true;
                unitClassPropInfo.Compare = false;
                unitClassPropInfo.InFile = "UnitUI";
                unitClassPropInfo.Name = "unitClass";
                unitClassPropInfo.Type = ValueType.String;
                unitClassPropInfo.Write = false;
                CommonPropertyInfoParameter unitClassPropInfoParam = new CommonPropertyInfoParameter();
                unitClassPropInfoParam.ID = "bcls";
                unitClassPropInfo[0] = unitClassPropInfoParam;
                Add(unitClassPropInfo);
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                // Called by the CommonPropertyData constructor before anything is read. The base
                // then uppercases both lists, so the names here may use any case. Properties named
                // in propsNotCompare get Compare false, and those in propsNotWrite get Write
                // false.
                metaFile = "Units\\UnitMetaData.slk";
                propsNotCompare = new string[] { "EditorSuffix", "tilesets", "inEditor", "dropItems" };
                propsNotWrite = new string[] { "inEditor", "dropItems" };
            }
            // Проверка на добавление параметра
            protected override bool ParameterCondition(string paramID)
            {
                // A metadata row becomes a unit property only when its parameter ID starts with
                // 'u'. Rows with other prefixes are skipped before any lookup, counting or
                // parameter-ID registration.
                if (paramID[0] == 'u')
                    return true;
                else
                    return false;
            }
            // Добавление свойств
            protected override void Constr_AddProperty(ref UnitPropertyInfo unitPropInfo, ref string[,] slkTable, int i, ref int[] metaFieldPos)
            {
            }
        }

        /// <summary>
        /// Unit collection. Its one addition to the shared base is the unitClass test supplied
        /// through Recover_SpecialCondition.
        /// </summary>
        internal class UnitData : SimpleCommonObjectData<Unit, UnitProperty, UnitPropertyInfo>
        {
            /// <summary>
            /// Catalog index of the unitClass property appended by UnitPropertyData. It is looked
            /// up once the base constructor has finished and is then used by
            /// Recover_SpecialCondition.
            /// </summary>
            private int propIndUnitClass;
            public UnitData(string readFolder, string warFolder, UnitPropertyData propData) : base(readFolder, warFolder, propData)
            {
                propIndUnitClass = propData.GetPropIndexByName("unitClass");
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                files = new string[] {"Units\\UnitData.slk", "Units\\UnitAbilities.slk", "Units\\UnitBalance.slk", "Units\\unitUI.slk", "Units\\UnitWeapons.slk", "Units\\CampaignUnitFunc.txt", "Units\\CampaignUnitStrings.txt",
                "Units\\NeutralUnitFunc.txt", "Units\\NeutralUnitStrings.txt", "Units\\HumanUnitFunc.txt", "Units\\HumanUnitStrings.txt", "Units\\NightElfUnitFunc.txt", "Units\\NightElfUnitStrings.txt", "Units\\OrcUnitFunc.txt",
                "Units\\OrcUnitStrings.txt", "Units\\UndeadUnitFunc.txt", "Units\\UndeadUnitStrings.txt" };
                // Name of the binary file that ReadWE opens inside the given folder; when that
                // file is absent, ReadWE returns without changing anything.
                WE_file = "war3map.w3u";
            }
            // Создание объекта
            protected override Unit NewObj(string ID, CommonPropertyData<UnitPropertyInfo> propData)
            {
                return new Unit(ID, propData);
            }
            /// <summary>
            /// Returns true only when the two units' unitClass properties are equal under the
            /// CommonProperty == operator, which compares the comparison form of every parameter
            /// slot. The base class version returns true for every pair.
            /// </summary>
            protected override bool Recover_SpecialCondition(SimpleCommonObject<UnitProperty, UnitPropertyInfo> obj, SimpleCommonObject<UnitProperty, UnitPropertyInfo> objParent)
            {
                if (obj[propIndUnitClass] == objParent[propIndUnitClass])
                    return true;
                else
                    return false;
            }
        }

        // Чтение слк мета-данных общих параметров
        internal class ItemPropertyData : CommonPropertyData<ItemPropertyInfo>
        {
            public ItemPropertyData(string folder) : base(folder)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                // Items are also described by the unit metadata table, and ParameterCondition
                // picks out their rows. Both lists are empty, so every item property is compared
                // and written.
                metaFile = "Units\\UnitMetaData.slk";
                propsNotCompare = new string[] { };
                propsNotWrite = new string[] { };
            }
            // Проверка на добавление параметра
            protected override bool ParameterCondition(string paramID)
            {
                // Besides rows whose ID starts with 'i', eight unit parameter IDs are accepted, so
                // items carry these fields under the same property names as units. The array is
                // rebuilt on every call, which means once per metadata row.
                string[] unitParams = new string[] { "ubpx", "ubpy", "uhot", "unam", "utip", "utub", "ureq", "urqa" };
                foreach (string unitParam in unitParams)
                    if (unitParam == paramID)
                        return true;
                if (paramID[0] == 'i')
                    return true;
                else
                    return false;
            }
            protected override void Constr_AddProperty(ref ItemPropertyInfo itemPropInfo, ref string[,] slkTable, int i, ref int[] metaFieldPos)
            {
                
            }
        }

        internal class ItemData : SimpleCommonObjectData<Item, ItemProperty, ItemPropertyInfo>
        {
            public ItemData(string readFolder, string warFolder, ItemPropertyData propData) : base(readFolder, warFolder, propData)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                files = new string[] { "Units\\ItemData.slk", "Units\\ItemAbilityFunc.txt", "Units\\ItemAbilityStrings.txt", "Units\\ItemFunc.txt", "Units\\ItemStrings.txt" };
                WE_file = "war3map.w3t";
            }
            // Создание объекта
            protected override Item NewObj(string ID, CommonPropertyData<ItemPropertyInfo> propData)
            {
                return new Item(ID, propData);
            }
        }

        internal class BuffPropertyData : CommonPropertyData<BuffPropertyInfo>
        {
            public BuffPropertyData(string folder) : base(folder)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                // Buff properties come from the ability buff metadata. EditorName and EditorSuffix
                // stay in the catalog but are left out of comparison, and ParameterCondition
                // accepts every row.
                metaFile = "Units\\AbilityBuffMetaData.slk";
                propsNotCompare = new string[] { "EditorName", "EditorSuffix" };
                propsNotWrite = new string[] { };
            }
            // Проверка на добавление параметра
            protected override bool ParameterCondition(string paramID)
            {
                return true;
            }
            // Добавление свойств
            protected override void Constr_AddProperty(ref BuffPropertyInfo buffPropInfo, ref string[,] slkTable, int i, ref int[] metaFieldPos)
            {
            
            }
        }

        internal class BuffData : SimpleCommonObjectData<Buff, BuffProperty, BuffPropertyInfo>
        {
            public BuffData(string readFolder, string warFolder, BuffPropertyData propData) : base(readFolder, warFolder, propData)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                files = new string[] { "Units\\AbilityBuffData.slk", "Units\\CommonAbilityFunc.txt", "Units\\CommonAbilityStrings.txt",
                        "Units\\CampaignAbilityFunc.txt", "Units\\CampaignAbilityStrings.txt", "Units\\HumanAbilityFunc.txt",
                        "Units\\HumanAbilityStrings.txt", "Units\\ItemAbilityFunc.txt", "Units\\ItemAbilityStrings.txt",
                        "Units\\NeutralAbilityFunc.txt", "Units\\NeutralAbilityStrings.txt", "Units\\NightElfAbilityFunc.txt", "Units\\NightElfAbilityStrings.txt",
                        "Units\\OrcAbilityFunc.txt", "Units\\OrcAbilityStrings.txt", "Units\\UndeadAbilityFunc.txt", "Units\\UndeadAbilityStrings.txt" };
                WE_file = "war3map.w3h";
            }
            // Создание объекта
            protected override Buff NewObj(string ID, CommonPropertyData<BuffPropertyInfo> propData)
            {
                return new Buff(ID, propData);
            }
        }

        internal class DestructablePropertyData : CommonPropertyData<DestructablePropertyInfo>
        {
            public DestructablePropertyData(string folder) : base(folder)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                // Destructables use their own metadata table, with no exclusions, and accept every
                // row.
                metaFile = "Units\\DestructableMetaData.slk";
                propsNotCompare = new string[] { };
                propsNotWrite = new string[] { };
            }
            // Проверка на добавление параметра
            protected override bool ParameterCondition(string paramID)
            {
                return true;
            }
            protected override void Constr_AddProperty(ref DestructablePropertyInfo destrPropInfo, ref string[,] slkTable, int i, ref int[] metaFieldPos)
            {
            }
        }

        internal class DestructableData : SimpleCommonObjectData<Destructable, DestructableProperty, DestructablePropertyInfo>
        {
            public DestructableData(string readFolder, string warFolder, DestructablePropertyData propData) : base(readFolder, warFolder, propData)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                // Destructables are read from a single SLK file and no TXT files.
                files = new string[] { "Units\\DestructableData.slk" };
                WE_file = "war3map.w3b";
            }
            // Создание объекта
            protected override Destructable NewObj(string ID, CommonPropertyData<DestructablePropertyInfo> propData)
            {
                return new Destructable(ID, propData);
            }
        }

        internal class DoodadPropertyData : CommonPropertyData<CommonPropertyInfo>
        {
            /// <summary>
            /// Both arrays are field initializers, which in C# run before the base constructor is
            /// called. ParameterCondition and Constr_AddProperty are called from that constructor,
            /// so they already see these values. Entries at the same position belong together: a
            /// property name and its parameter ID.
            /// </summary>
            protected string[] SpecialPropertiesName = new string[] { "vertR", "vertG", "vertB" };
            protected string[] SpecialParametersName = new string[] { "dvr1", "dvg1", "dvb1" };
            public DoodadPropertyData(string folder) : base(folder)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                metaFile = "Doodads\\DoodadMetaData.slk";
                propsNotCompare = new string[] { };
                propsNotWrite = new string[] { };
            }
            // Проверка на добавление параметра
            protected override bool ParameterCondition(string paramID)
            {
                // Compares the first three characters of each special parameter ID with the start
                // of paramID, and rejects the row unless its fourth character is '1': "dvr1" is
                // kept and "dvr2" is dropped. Each of the three properties therefore enters the
                // catalog once, and DoodadData reads its levels from numbered SLK columns rather
                // than from separate metadata rows. paramID must have at least four characters
                // whenever it shares such a prefix.
                for (int i = 0; i < SpecialParametersName.Length; i++)
                    if (paramID.StartsWith(SpecialParametersName[i].Substring(0, 3)) && paramID[3] != '1')
                        return false;
                return true;
            }
            /// <summary>
            /// Turns the three special properties into level properties capped at 10.
            /// CommonLevelObject then gives them no level-0 entry, DoodadData.Constr_ReadSlk fills
            /// their levels from column suffixes, and LevelObjectData.ReadWE accepts map records
            /// for them only at levels 1 to 10.
            /// </summary>
            protected override void Constr_AddProperty(ref CommonPropertyInfo doodadPropInfo, ref string[,] slkTable, int i, ref int[] metaFieldPos)
            {
                for (int j = 0; j < SpecialPropertiesName.Length; j++)
                    if (doodadPropInfo.Name == SpecialPropertiesName[j])
                    {
                        doodadPropInfo.IsLevelProp = true;
                        doodadPropInfo.MaxLevel = 10;
                    }
            }
        }

        /// <summary>
        /// Doodad collection whose SLK reader understands the level-numbered special columns.
        /// </summary>
        internal class DoodadData : LevelObjectData
        {
            public DoodadData(string readFolder, string warFolder, CommonPropertyData<CommonPropertyInfo> propData) : base(readFolder, warFolder, propData)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                // A single SLK file and no TXT files, so every doodad value comes from Doodads.slk
                // and from the map file.
                files = new string[] { "Doodads\\Doodads.slk" };
                WE_file = "war3map.w3d";
            }
            // Чтение слк
            protected override void Constr_ReadSlk(string folder, string slkFileName, CommonPropertyData<CommonPropertyInfo> propData)
            {
                // Row 0 holds column names and column 0 holds object IDs. The first pass decides
                // which catalog property and level each column feeds; the second pass writes those
                // values into each row's object.
                string[,] slkTable = SlkReader.Read(folder + slkFileName, SlkEncoding);

                // GetUpperBound plus one gives the row and column counts. Both loops start at 1 to
                // step over the header row and the ID column.
                int countIDs = slkTable.GetUpperBound(0) + 1;
                int countNames = slkTable.GetUpperBound(1) + 1;
                // список найденых свойств
                List<int> slkIndexPropNames = new List<int>();
                // The three lists run in parallel: entry j holds the SLK column, the catalog index
                // and the level of one kept column.
                List<int> objPropIndex = new List<int>();
                List<int> level = new List<int>();
                // чтение списка ячеек
                for (int iNames = 1; iNames < countNames; iNames++)
                {
                    string propName = null;
                    int propertyLevel = 0;
                    // A seven-character header starting with "vert" is read as a five-character
                    // property name followed by a two-digit level, so "vertR03" gives the name
                    // "vertR" and level 3.
                    if (slkTable[0, iNames].Length == 7 && slkTable[0, iNames].Substring(0, 4) == "vert")
                    {
                        // When the last two characters are not a number, the whole column is
                        // skipped.
                        if (!int.TryParse(slkTable[0, iNames].Substring(5, 2), out propertyLevel))
                            continue;
                        propName = slkTable[0, iNames].Substring(0, 5);
                    }
                    // Every other header is used unchanged and keeps level 0.
                    if (propName == null)
                        propName = slkTable[0, iNames];
                    int index = propData.GetPropIndexByName(propName);
                    // Columns whose name has no catalog entry are ignored. Of the known ones, only
                    // properties whose InFile equals DoodadData, ignoring case, are read from this
                    // file.
                    if (index != -1)
                        if(propData[index].InFile.ToUpper() == "DOODADDATA")
                        {
                            slkIndexPropNames.Add(iNames);
                            objPropIndex.Add(index);
                            level.Add(propertyLevel);
                        }
                }
                // заполнение свойств объекта
                for (int i = 1; i < countIDs; i++)
                {
                    string objID = slkTable[i, 0];
                    // An object created by an earlier file is updated in place. Otherwise a new
                    // object is built, with level 0 for every non-level property and no levels for
                    // level properties, and added to the lookup.
                    CommonLevelObject obj = FindObjectByID(objID);
                    // добавление объекта
                    if (obj == null)
                    {
                        obj = new CommonLevelObject(objID, propData);
                        Add(obj);
                    }
                    for (int j = 0; j < slkIndexPropNames.Count; j++)
                    {
                        string read = slkTable[i, slkIndexPropNames[j]];
                        // Empty cells become "", so the converters produce their empty values:
                        // false, 0, "", 0.0, or "" for lists.
                        if (read == null)
                            read = "";

                        LevelProperty prop = obj[objPropIndex[j]];
                        LevelPropertyLevel propLevel;

                        // Levels are created on demand, because level properties start with none.
                        // For non-level properties level 0 already exists from the
                        // CommonLevelObject constructor.
                        if (prop.HaveLevel(level[j]))
                        {
                            propLevel = prop[level[j]];
                        }
                        else
                        {
                            // A new level gets one empty slot per parameter of the property.
                            propLevel = new LevelPropertyLevel(level[j], propData[objPropIndex[j]]);
                            prop.Add(propLevel);
                        }

                        // установка данных
                        switch (propData[objPropIndex[j]].Type)
                        {
                            // Only slot 0 of the level is set from the SLK. Any further slots stay
                            // null until SetDefaultValue fills them.
                            case ValueType.Bool:
                                propLevel[0] = isTrue(read);
                                break;
                            case ValueType.Int:
                                propLevel[0] = convertInt(read);
                                break;
                            case ValueType.String:
                                propLevel[0] = read;
                                break;
                            case ValueType.Real:
                            case ValueType.Unreal:
                                propLevel[0] = convertReal(read);
                                break;
                            case ValueType.List:
                                propLevel[0] = SortValue(read);
                                break;
                        }
                    }
                }               
            }
        }

        internal class UpgradePropertyData : CommonPropertyData<CommonPropertyInfo>
        {
            public UpgradePropertyData(string folder) : base(folder)
            {
            }
            protected override bool ParameterCondition(string paramID)
            {
                return true;
            }
            protected override void Constr_Init()
            {
                // Upgrade properties take every metadata row; Constr_AddProperty below reads their
                // level and append flags.
                metaFile = "Units\\UpgradeMetaData.slk";
                propsNotCompare = new string[] { };
                propsNotWrite = new string[] { };
            }
            protected override void Constr_AddProperty(ref CommonPropertyInfo upgradePropInfo, ref string[,] slkTable, int i, ref int[] metaFieldPos)
            {
                // A non-zero APPENDINDEX cell makes the LevelObjectData constructor take a TXT
                // entry's index plus one as the level. A non-zero REPEAT cell turns the property
                // into a level property with int.MaxValue as its cap, so LevelObjectData.ReadWE
                // accepts any level from 1 up.
                if (CheckAppendIndex(slkTable[i, metaFieldPos[AppendIndex]]))
                    upgradePropInfo.AppendIndex = true;
                if(CheckAppendIndex(slkTable[i, metaFieldPos[Repeat]]))
                {
                    upgradePropInfo.IsLevelProp = true;
                    upgradePropInfo.MaxLevel = int.MaxValue;
                }
            }
        }

        internal class UpgradeData : LevelObjectData
        {
            public UpgradeData(string readFolder, string warFolder, CommonPropertyData<CommonPropertyInfo> propData) : base(readFolder, warFolder, propData)
            {
            }
            // Инициализация данных, от которых зависит чтение слк + свойства
            protected override void Constr_Init()
            {
                // The SLK comes first because the TXT pass in the LevelObjectData constructor only
                // updates objects that already exist. An ID that appears only in TXT files never
                // becomes an object.
                files = new string[] {"Units\\UpgradeData.slk", "Units\\HumanUpgradeFunc.txt", "Units\\HumanUpgradeStrings.txt", "Units\\OrcUpgradeFunc.txt",
                "Units\\OrcUpgradeStrings.txt", "Units\\UndeadUpgradeFunc.txt", "Units\\UndeadUpgradeStrings.txt", "Units\\NightElfUpgradeFunc.txt",
                "Units\\NightElfUpgradeStrings.txt", "Units\\NeutralUpgradeFunc.txt", "Units\\NeutralUpgradeStrings.txt", "Units\\CampaignUpgradeFunc.txt",
                "Units\\CampaignUpgradeStrings.txt" };
                WE_file = "war3map.w3q";
            }
            // Чтение слк
            protected override void Constr_ReadSlk(string folder, string slkFileName, CommonPropertyData<CommonPropertyInfo> propData)
            {
                // Unlike the doodad reader, this one uses headers as property names unchanged and
                // puts every value into level 0.
                string[,] slkTable = SlkReader.Read(folder + slkFileName, SlkEncoding);

                int countIDs = slkTable.GetUpperBound(0) + 1;
                int countNames = slkTable.GetUpperBound(1) + 1;
                // список найденых свойств
                List<int> slkIndexPropNames = new List<int>();
                List<int> objPropIndex = new List<int>();
                // чтение списка ячеек
                for (int iNames = 1; iNames < countNames; iNames++)
                {
                    int index = propData.GetPropIndexByName(slkTable[0, iNames]);
                    // A known column is kept only when the uppercased file name contains the
                    // property's uppercased InFile followed by ".SLK". For example, InFile
                    // "UpgradeData" matches "Units\\UpgradeData.slk".
                    if (index != -1)
                        if (slkFileName.ToUpper().Contains(propData[index].InFile.ToUpper() + ".SLK"))
                        {
                            slkIndexPropNames.Add(iNames);
                            objPropIndex.Add(index);
                        }
                }
                // заполнение свойств объекта, если их нету то создание
                for (int i = 1; i < countIDs; i++)
                {
                    // создание объекта
                    string objID = slkTable[i, 0];
                    // An existing object is updated; an ID not seen before gets a fresh object
                    // with one property per catalog entry.
                    CommonLevelObject obj = FindObjectByID(objID);
                    // добавление объекта
                    if (obj == null)
                    {
                        obj = new CommonLevelObject(objID, propData);
                        Add(obj);
                    }
                    for (int j = 0; j < slkIndexPropNames.Count; j++)
                    {                      
                        string read = slkTable[i, slkIndexPropNames[j]];
                        // A null cell is skipped rather than blanked. A value set earlier for this
                        // object is kept, and otherwise the slot stays null until SetDefaultValue
                        // fills it.
                        if (read != null)
                        {
                            LevelProperty prop = obj[objPropIndex[j]];
                            LevelPropertyLevel propLevel;

                            // Level 0 is created when it is missing, which happens for REPEAT
                            // properties because they start with no levels. The SLK value always
                            // lands in slot 0 of level 0.
                            if (prop.HaveLevel(0))
                            {
                                propLevel = prop[0];
                            }
                            else
                            {
                                propLevel = new LevelPropertyLevel(0, propData[objPropIndex[j]]);
                                prop.Add(propLevel);
                            }

                            // установка данных
                            switch (propData[objPropIndex[j]].Type)
                            {
                                case ValueType.Bool:
                                    propLevel[0] = isTrue(read);
                                    break;
                                case ValueType.Int:
                                    propLevel[0] = convertInt(read);
                                    break;
                                case ValueType.String:
                                    propLevel[0] = read;
                                    break;
                                case ValueType.Real:
                                case ValueType.Unreal:
                                    propLevel[0] = convertReal(read);
                                    break;
                                case ValueType.List:
                                    propLevel[0] = SortValue(read);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ability property catalog. Unlike CommonPropertyData, it keeps "special" properties out
        /// of the common list. A special property exists once per metadata row, is given only to
        /// abilities named in its USESPECIFIC cell or not excluded by its NOTSPECIFIC cell, and is
        /// told apart from others with the same name by the Data value of its parameter.
        /// </summary>
        internal class AbilityPropertyData
        {
            /// <summary>
            /// Maps a name to its index in _properties. Only Add fills it, so special properties
            /// never appear here.
            /// </summary>
            protected SortedDictionary<string, int> propFindByName = new SortedDictionary<string, int>();
            /// <summary>
            /// Maps the parameter ID of every metadata row, special ones included, to its property
            /// info, so ReadWE can resolve any ID it finds in a map file.
            /// </summary>
            protected SortedDictionary<string, CommonPropertyInfo> propFindByParamID = new SortedDictionary<string, CommonPropertyInfo>();
            /// <summary>
            /// Common properties in catalog order. Every Ability holds one property per entry here,
            /// at the same index, before its special properties.
            /// </summary>
            protected List<CommonPropertyInfo> _properties = new List<CommonPropertyInfo>();

            /// <summary>
            /// For each ability ID listed in a USESPECIFIC cell, the special properties that apply
            /// to it.
            /// </summary>
            protected Dictionary<string, List<CommonPropertyInfo>> abilityUseSpecificProps = new Dictionary<string, List<CommonPropertyInfo>>();
            /// <summary>
            /// specialProps and abilitySpecialProps run in parallel: entry i is a special property
            /// together with the ability IDs from its NOTSPECIFIC cell, which it does not apply to.
            /// </summary>
            protected List<CommonPropertyInfo> specialProps = new List<CommonPropertyInfo>();
            protected List<List<string>> abilitySpecialProps = new List<List<string>>();

            /// <summary>
            /// Names that have become special. A later metadata row with one of these names never
            /// merges into an existing entry and becomes a separate special property.
            /// IsSpecialProperty also tests SLK column names against these names as prefixes.
            /// </summary>
            protected List<String> preSpecialPropNames = new List<String>();

            public int Count { get { return _properties.Count; } }
            /// <summary>
            /// Number of common properties that take part in comparison. Each common property adds
            /// one, and a property named in propsNotCompare also subtracts one, so it nets zero.
            /// </summary>
            public int CountCompareProperty { get; private set; }
            /// <summary>
            /// Reads AbilityMetaData.slk row by row. A row whose name matches an existing common
            /// property only adds a parameter slot to it. Otherwise a new info is built from the
            /// row; it joins the common list, or it stays special when USESPECIFIC or NOTSPECIFIC
            /// is filled or its name is already special. Every row ends by recording its parameter
            /// ID and Data in the info and in propFindByParamID.
            /// </summary>
            public AbilityPropertyData(string folder)
            {
                string metaFile = "Units\\AbilityMetaData.slk";
                string[] propsNotCompare = new string[] { "EditorSuffix" };
                // propsNotCompare is uppercased in place, so the later test against
                // checkID.ToUpper() ignores case.
                int i = 0;
                for (int len = propsNotCompare.Length; i < len; i++)
                    propsNotCompare[i] = propsNotCompare[i].ToUpper();
                //  чтение слк
                string metafileString = folder + metaFile;
                string[,] slkTable = SlkReader.Read(metafileString, SlkEncoding);
                // Columns of the metadata headers; see the constants at the top of the class.
                int[] metaFieldPos = GetIndexs(ref slkTable);

                int countIDs = slkTable.GetUpperBound(0) + 1;
                string read;
                string checkID;
                // Row 0 is the header row, so data rows start at 1.
                for (int iIDs = 1; iIDs < countIDs; iIDs++)
                {
                    // Profile rows get uppercase names because the TXT reader in AbilityData looks
                    // names up with FullName.ToUpper() and applies only Profile properties, so the
                    // two sides meet in uppercase. Other rows keep their case, so they match SLK
                    // column headers exactly.
                    if (slkTable[iIDs, metaFieldPos[Slk]] == "Profile")
                        checkID = slkTable[iIDs, metaFieldPos[Field]].ToUpper();
                    else
                        checkID = slkTable[iIDs, metaFieldPos[Field]];
                    CommonPropertyInfo objPropInfo = null;
                    bool isContainPreSpec = false;
                    // A name that is already special skips the common lookup and takes the
                    // new-info path as a separate special property.
                    if(preSpecialPropNames.Contains(checkID))
                    {
                        isContainPreSpec = true;
                    }
                    else
                    {
                        int propIndex = GetPropIndexByName(checkID);
                        if(propIndex != -1)
                            objPropInfo = this[propIndex];
                    }

                    // Parameter slot the row fills. Convert.ToInt32 turns a null cell into 0.
                    int index;
                    if (objPropInfo != null)
                        index = Convert.ToInt32(slkTable[iIDs, metaFieldPos[Index]]);
                    else
                    {
                        // The new info is built only from this row's own columns.
                        objPropInfo = new CommonPropertyInfo();
                        objPropInfo.Name = checkID;
                        objPropInfo.InFile = slkTable[iIDs, metaFieldPos[Slk]];
                        objPropInfo.Type = GetValueType(slkTable[iIDs, metaFieldPos[Type]]);
                        // A non-zero STRINGEXT cell marks strings that pass through the map's
                        // locale string table on read and write. A non-zero CASESENS cell keeps
                        // such strings in their original case for comparison.
                        if (CheckAppendIndex(slkTable[iIDs, metaFieldPos[StringExt]]))
                            objPropInfo.CanLocaleString = true;
                        if (CheckAppendIndex(slkTable[iIDs, metaFieldPos[CaseSens]]))
                            objPropInfo.CaseSensetive = true;

                        index = Convert.ToInt32(slkTable[iIDs, metaFieldPos[Index]]);
                        // An INDEX of -1 means one parameter holds the whole comma-joined value.
                        // The info is flagged AllValueParameter and the row fills slot 0, and the
                        // TXT readers then join every listed value with commas instead of
                        // spreading them over slots.
                        if (index == -1)
                        {
                            objPropInfo.AllValueParameter = true;
                            index = 0;
                        }
                        // A non-zero REPEAT makes a level property with that many default levels.
                        // Every Ability pre-creates levels 1 to DefaultLevelCount, and the SLK
                        // reader ignores level columns above that count.
                        int RepeatIndex = Convert.ToInt32(slkTable[iIDs, metaFieldPos[Repeat]]);
                        if (RepeatIndex != 0)
                        {
                            objPropInfo.IsLevelProp = true;
                            objPropInfo.DefaultLevelCount = RepeatIndex;
                        }
                        // Uppercased comparison with the prepared list; a match clears Compare and
                        // takes one off the counter.
                        for (int propsCompI = 0; propsCompI < propsNotCompare.Length; propsCompI++)
                            if(checkID.ToUpper() == propsNotCompare[propsCompI])
                            {
                                objPropInfo.Compare = false;
                                CountCompareProperty--;
                                break;
                            }
                        // A USESPECIFIC cell of at least four characters is split on commas, and
                        // the info is filed under each ability ID, so "A001,A002" files it under
                        // both. The property becomes special and is kept out of the common list.
                        read = slkTable[iIDs, metaFieldPos[UseSpecific]];
                        if(read != null && read.Length >= 4)
                        { 
                            List<string> effectablyUnitsID = new List<string>(read.Split(','));
                            foreach(string abilityID in effectablyUnitsID)
                            {
                                List<CommonPropertyInfo> abilityIDProps;
                                if(abilityUseSpecificProps.ContainsKey(abilityID))
                                {
                                    abilityIDProps = abilityUseSpecificProps[abilityID];
                                }
                                else
                                {
                                    abilityIDProps = new List<CommonPropertyInfo>();
                                    abilityUseSpecificProps.Add(abilityID, abilityIDProps);
                                }
                                abilityIDProps.Add(objPropInfo);
                            }
                            if (!isContainPreSpec)
                            {
                                preSpecialPropNames.Add(checkID);
                                isContainPreSpec = true;
                            }
                        }
                        // A NOTSPECIFIC cell also makes the property special, but in the opposite
                        // sense: GetAbilitySpecialProps gives it to every ability whose ID is not
                        // in this list.
                        read = slkTable[iIDs, metaFieldPos[NotSpecific]];
                        if (read != null && read.Length >= 4)
                        {
                            List<string> notEffect = new List<string>(read.Split(','));
                            specialProps.Add(objPropInfo);
                            abilitySpecialProps.Add(notEffect);
                            if (!isContainPreSpec)
                            {
                                preSpecialPropNames.Add(checkID);
                                isContainPreSpec = true;
                            }
                        }
                        
                        // Only properties that stayed common join _properties and the comparison
                        // count. Special infos live only in the special lists and in the
                        // parameter-ID map.
                        if(!isContainPreSpec)
                        {
                            CountCompareProperty++;
                            Add(objPropInfo);
                        }
                    }

                    // Every row, common or special, ends here. Its parameter ID and DATA value go
                    // into the slot chosen above, and the info's list grows with null gaps when
                    // needed. The Data value later tells apart special properties that share a
                    // name. The parameter-ID entry added next uses Add, which throws if two rows
                    // share an ID.
                    CommonPropertyInfoParameter objPropInfoParam = new CommonPropertyInfoParameter();
                    objPropInfoParam.ID = slkTable[iIDs, metaFieldPos[ID]];
                    objPropInfoParam.Data = Convert.ToInt32(slkTable[iIDs, metaFieldPos[Data]]);
                    objPropInfo[index] = objPropInfoParam;

                    // добавление свойства в список глобальных свойств слоёв способностей
                    propFindByParamID.Add(objPropInfoParam.ID, objPropInfo);
                }
            }
            /// <summary>
            /// Indexes common properties only; special ones are reached through
            /// GetAbilitySpecialProps or GetPropByParamID.
            /// </summary>
            public CommonPropertyInfo this[int index]
            {
                get
                {
                    return _properties[index];
                }
            }
            /// <summary>
            /// Appends a common property and records its position under its name.
            /// SortedDictionary.Add throws if the name is already present.
            /// </summary>
            public void Add(CommonPropertyInfo objectPropInfo)
            {
                _properties.Add(objectPropInfo);
                propFindByName.Add(objectPropInfo.Name, _properties.Count - 1);
            }
            /// <summary>
            /// Builds the special set for one ability ID: every NOTSPECIFIC property whose
            /// exclusion list lacks the ID, then every USESPECIFIC property filed under that ID. A
            /// property excluded only for "A001" goes to "A002" but not to "A001". A new list is
            /// returned on every call.
            /// </summary>
            public List<CommonPropertyInfo> GetAbilitySpecialProps(string abilityID)
            {
                List<CommonPropertyInfo> abilityProps = new List<CommonPropertyInfo>();
                for(int i = 0; i < specialProps.Count; i++)
                {
                    if (!abilitySpecialProps[i].Contains(abilityID))
                        abilityProps.Add(specialProps[i]);
                }
                if(this.abilityUseSpecificProps.ContainsKey(abilityID))
                    abilityProps.AddRange(this.abilityUseSpecificProps[abilityID]);
                return abilityProps;
            }
            /// <summary>
            /// Prefix test: a name is special when it starts with any stored special name, so with
            /// "Data" stored, both "DataA" and "Data" qualify. The SLK reader calls this after
            /// removing the level digit and before removing the letter.
            /// </summary>
            public bool IsSpecialProperty(string propName)
            {
                foreach (string special in preSpecialPropNames)
                    if (special.Length <= propName.Length && propName.Substring(0, special.Length) == special)
                        return true;
                return false;
            }
            /// <summary>
            /// Returns -1 for an unknown name. The lookup is case sensitive, so callers must pass
            /// the case in which the name was stored.
            /// </summary>
            public int GetPropIndexByName(string propName)
            {
                if (propFindByName.ContainsKey(propName))
                    return propFindByName[propName];
                else
                    return -1;
            }
            /// <summary>
            /// Resolves a map parameter ID to its property info and sets paramIndex to the slot
            /// holding that ID. The open-ended loop depends on the ID being in the info's parameter
            /// list; the constructor records the map entry and the slot from the same row. For an
            /// unknown ID it returns null and leaves paramIndex unchanged.
            /// </summary>
            public CommonPropertyInfo GetPropByParamID(string paramID, ref int paramIndex)
            {
                if(propFindByParamID.ContainsKey(paramID))
                {
                    CommonPropertyInfo prop = propFindByParamID[paramID];
                    int i = 0;
                    for(; ;i++)
                    {
                        if(prop[i].ID == paramID)
                        {
                            paramIndex = i;
                            break;
                        }
                    }
                    return prop;
                }
                return null;
            }
        }

        /// <summary>
        /// Ability collection built from the ability SLK and TXT files through an
        /// AbilityPropertyData catalog. It follows LevelObjectData, except that each ability also
        /// carries special properties chosen by its base ID and by its own ID.
        /// </summary>
        internal class AbilityData
        {
            protected SortedDictionary<string, Ability> abilityFindByID = new SortedDictionary<string, Ability>();
            protected List<Ability> _abilities = new List<Ability>();

            /// <summary>
            /// Set by SetDefaultValue and cleared again by ReadWE. Recover throws unless it is set
            /// on both the collection being restored and the base collection.
            /// </summary>
            private bool IsSetDefaultValue;

            /// <summary>
            /// One SLK file followed by TXT files. The TXT pass only updates abilities already
            /// created from the SLK, so the SLK must stay first.
            /// </summary>
            private string[] slkFileNames = new string[] { "Units\\AbilityData.slk", "Units\\CommonAbilityFunc.txt", "Units\\CommonAbilityStrings.txt", "Units\\CampaignAbilityFunc.txt", "Units\\CampaignAbilityStrings.txt", "Units\\HumanAbilityFunc.txt", "Units\\HumanAbilityStrings.txt", "Units\\ItemAbilityFunc.txt", "Units\\ItemAbilityStrings.txt", "Units\\NeutralAbilityFunc.txt", "Units\\NeutralAbilityStrings.txt", "Units\\NightElfAbilityFunc.txt", "Units\\NightElfAbilityStrings.txt", "Units\\OrcAbilityFunc.txt", "Units\\OrcAbilityStrings.txt", "Units\\UndeadAbilityFunc.txt", "Units\\UndeadAbilityStrings.txt" };
            private string WE_file = "war3map.w3a";

            public int Count
            {
                get
                {
                    return _abilities.Count;
                }
            }
            public Ability this[int index]
            {
                get
                {
                    return _abilities[index];
                }
            }

            /// <summary>
            /// Reads each file from readFolder when it is there, otherwise from warFolder, and
            /// throws when neither folder has it. The SLK creates one Ability per alias ID, takes
            /// the base ID from the code column, and fills common and special values. The TXT files
            /// then add Profile values to abilities that already exist.
            /// </summary>
            public AbilityData(string readFolder, string warFolder, AbilityPropertyData propData)
            {
                for (int i = 0; i < slkFileNames.Length; i++)
                {
                    string read;
                    // какая папка используется в данный момент
                    if (!File.Exists(readFolder + slkFileNames[i]))
                    {
                        if (!File.Exists(warFolder + slkFileNames[i]))
                            throw new Exception("Файл " + warFolder + slkFileNames[i] + " не найден.");
                        else
                            read = warFolder;
                    }
                    else
                        read = readFolder;

                    // A path ending in 'k' is read as SLK; any other path is read as TXT.
                    if (slkFileNames[i][slkFileNames[i].Length - 1] == 'k')
                    {
                        string[,] slkTable = SlkReader.Read(read + slkFileNames[i], SlkEncoding);

                        int countValues = slkTable.GetUpperBound(0) + 1;
                        int countParameters = slkTable.GetUpperBound(1) + 1;
                        // Columns of the ability ID and of its base ID. Both must be found before
                        // any row is read.
                        int aliasIndex = -1;
                        int codeIndex = -1;
                        // список найденых свойств
                        List<int> slkIndexPropNames = new List<int>();
                        // Parallel lists with one entry per kept column: the column, the common
                        // property index (-1 for a special property), the level, the letter index,
                        // and the name with its suffixes removed.
                        List<int> abilityPropIndex = new List<int>();
                        List<int> level = new List<int>();
                        List<string> slkPropNames = new List<string>();
                        List<int> specialLetter = new List<int>();
                        // чтение списка ячеек
                        for (int iNames = 0; iNames < countParameters; iNames++)
                        {
                            // Unlike the other readers, this scan starts at column 0. Headers
                            // shorter than three characters are skipped.
                            string propName = slkTable[0, iNames];
                            if (propName.Length < 3)
                                continue;
                            else
                                if (propName == "alias")
                                    aliasIndex = iNames;
                                else
                                    if (propName == "code")
                                        codeIndex = iNames;
                                    else
                                    {
                                        // проверка, что существует уровень определяется числом в конце для обычных свойств
                                        CommonPropertyInfo abilityProp = null;
                                        // A header that names a common property exactly is read at
                                        // level 0. Level properties are the exception: they are
                                        // skipped here, because their values come only from
                                        // numbered columns.
                                        int index = propData.GetPropIndexByName(propName);
                                        int propertyLevel = 0;
                                        int letterIndex = 0;
                                        if (index != -1)
                                        {
                                            abilityProp = propData[index];
                                            if(abilityProp.IsLevelProp)
                                                continue;
                                        }
                                        else
                                        {
                                            // Otherwise the last byte of the header in SlkEncoding
                                            // must lie in 49..57, and the level is that byte minus
                                            // 48: a last byte of 51 means level 3 of the name
                                            // without its last character. Only one trailing
                                            // character is taken, so SLK columns reach at most
                                            // level 9.
                                            byte[] toBytes = SlkEncoding.GetBytes(propName);
                                            int lastSymblIndex = toBytes[toBytes.Length - 1];
                                            if (lastSymblIndex < 49 || lastSymblIndex > 57)
                                                continue;
                                            propertyLevel = lastSymblIndex - 48;
                                            propName = propName.Substring(0, propName.Length - 1);
                                            index = propData.GetPropIndexByName(propName);
                                            if (index != -1)
                                            {
                                                // провекрка на свойства, которые не являются уровнями
                                                abilityProp = propData[index];
                                                // A numbered header must belong to a level property,
                                                // and its level may not exceed that property's
                                                // DefaultLevelCount; if either test fails, the
                                                // column is skipped.
                                                if (!abilityProp.IsLevelProp)
                                                    continue;
                                                if (propertyLevel > abilityProp.DefaultLevelCount)
                                                    continue;
                                            }
                                            else
                                            { 
                                                // проверка на специальные свойства
                                                if (!propData.IsSpecialProperty(propName))
                                                    continue;
                                         
                                                // обработка
                                                lastSymblIndex = toBytes[toBytes.Length - 2];
                                                // For special names, a second-to-last byte in 65..73
                                                // becomes a letter index of 1..9 (the byte minus 64)
                                                // and is stripped too, so a header ending in bytes
                                                // 66 and 50 gives letter index 2 and level 2.
                                                // GetSpecialProperty later matches the letter index
                                                // against the Data of each special property.
                                                if (lastSymblIndex >= 65 && lastSymblIndex <= 73)
                                                {
                                                    propName = propName.Substring(0, propName.Length - 1);
                                                    letterIndex = lastSymblIndex - 64;
                                                }

                                                // Special columns are stored by name with index -1.
                                                // Each ability owns a different set of special
                                                // properties, so the match has to be made per row.
                                                slkIndexPropNames.Add(iNames);
                                                abilityPropIndex.Add(-1);
                                                level.Add(propertyLevel);
                                                specialLetter.Add(letterIndex);
                                                slkPropNames.Add(propName);
                                                continue;
                                            }
                                        }
                                    
                                        // проверка принадлежности слкд файлу для обычных свойств
                                        if (abilityProp.InFile.ToUpper() == "ABILITYDATA")
                                        {
                                            // Common properties are kept only when their InFile is
                                            // AbilityData; Profile properties are left to the TXT
                                            // files.
                                            slkIndexPropNames.Add(iNames);
                                            abilityPropIndex.Add(index);
                                            level.Add(propertyLevel);
                                            specialLetter.Add(0);
                                            slkPropNames.Add(propName);
                                        }
                                
                                    }
                        }
                        // если нету ссылок, то дальше ничего не читать
                        if (aliasIndex == -1 || codeIndex == -1)
                            return;
                        // заполнение данных способностей во всех строках
                        for (int iValues = 1; iValues < countValues; iValues++)
                        {
                            // This loop runs only when both the alias and the code columns were
                            // found. If either is missing, the constructor returns before it and
                            // reads no later file, TXT files included.
                            string abilID = slkTable[iValues, aliasIndex];
                            string abilBaseID = slkTable[iValues, codeIndex];

                            Ability currAbility = FindAbilityByID(abilID);
                            // Only the first row for an alias creates and fills an ability. A
                            // later row with the same alias is ignored completely.
                            if (currAbility == null)
                            {
                                // A new ability starts with every common property, default levels
                                // for its level properties, and the special properties chosen by
                                // its base ID and its own ID.
                                currAbility = new Ability(abilID, abilBaseID, propData);
                                Add(currAbility);
                                // добавление обычных и специальных свойств
                                for (int j = 0; j < slkIndexPropNames.Count; j++)
                                {
                                    // A null cell becomes "", so the converter produces the type's
                                    // empty value.
                                    read = slkTable[iValues, slkIndexPropNames[j]];
                                    if (read == null)
                                        read = "";
                                    LevelProperty abilityProp;
                                    if (abilityPropIndex[j] != -1)
                                        abilityProp = currAbility[abilityPropIndex[j]];
                                    else
                                    {
                                        // A special column applies only when this ability owns a
                                        // special property with that name and a Data value equal
                                        // to the letter index. Otherwise the cell is ignored for
                                        // this row.
                                        bool isAdd = false;
                                        abilityProp = currAbility.GetSpecialProperty(slkPropNames[j], specialLetter[j], out isAdd);
                                        if (!isAdd)
                                            continue;
                                    }
                                    LevelPropertyLevel propLevel;
                                    // A level is created when it is missing. The value goes to
                                    // slot 0 of that level, converted according to the property's
                                    // type.
                                    if (abilityProp.HaveLevel(level[j]))
                                    {
                                        propLevel = abilityProp[level[j]];
                                    }
                                    else
                                    {
                                        propLevel = new LevelPropertyLevel(level[j], abilityProp.propInfo);
                                        abilityProp.Add(propLevel);
                                    }

                                    // установка данных в зависимости от типа
                                    propLevel[0] = GetValueOnType(abilityProp.propInfo.Type, read);
                                }
                            }
                        }
                    }
                    else
                    {
                        // TXT blocks are applied only when their ID has four characters and names
                        // an ability that already exists. Names are matched in uppercase against
                        // common properties, and only Profile properties are written.
                        TxtReader.TxtFile slkTxtFile = TxtReader.ReadTxt(read + slkFileNames[i], SlkEncoding);

                        for (int iValues = 0; iValues < slkTxtFile.Count; iValues++)
                        {
                            TxtReader.TxtBlock block = slkTxtFile[iValues];
                            if (block.ID.Length == 4)
                            {
                                Ability ability = FindAbilityByID(block.ID);
                                if (ability != null)
                                {
                                    for (int iProps = 0; iProps < block.CountProperties; iProps++)
                                    {
                                        TxtReader.TxtProperty prop = block[iProps];
                                        foreach (var indexProp in prop)
                                        {
                                            int index = propData.GetPropIndexByName(indexProp.FullName.ToUpper());
                                            if (index != -1)
                                            {
                                                CommonPropertyInfo propInfo = propData[index];
                                                if (propInfo.InFile == "Profile")
                                                {
                                                    LevelPropertyLevel propLevel = null;
                                                    int count;
                                                    int level;
                                                    // An AllValueParameter property receives every
                                                    // listed value, joined by commas, in slot 0 of level
                                                    // 0: the values a, b and c become "a,b,c".
                                                    if (propInfo.AllValueParameter)
                                                    {
                                                        string buff = indexProp[0];
                                                        for (int i1 = 1; i1 < indexProp.CountParameters; i1++)
                                                            buff += "," + indexProp[i1];
                                                        propLevel = ability[index][0];
                                                        propLevel[0] = GetValueOnType(propInfo.Type, buff);
                                                    }
                                                    else
                                                    {
                                                        // A non-level property spreads the values over the
                                                        // slots of level 0, up to whichever is smaller, the
                                                        // listed values or the defined slots, so three
                                                        // values for two slots write two. A level property
                                                        // puts value i into slot 0 of level i + 1 and
                                                        // creates levels as needed, so the values 5, 10 and
                                                        // 15 fill levels 1, 2 and 3.
                                                        if (!propInfo.IsLevelProp)
                                                        {
                                                            propLevel = ability[index][0];
                                                            if (propInfo.CountParameters > indexProp.CountParameters)
                                                                count = indexProp.CountParameters;
                                                            else
                                                                count = propInfo.CountParameters;
                                                        }
                                                        else
                                                            count = indexProp.CountParameters;


                                                        for (int iParam = 0; iParam < count; iParam++)
                                                        {
                                                            if (propInfo.IsLevelProp)
                                                            {
                                                                if(!ability[index].HaveLevel(iParam + 1))
                                                                {
                                                                    ability[index].Add(new LevelPropertyLevel(iParam + 1, propData[index]));
                                                                }
                                                                propLevel = ability[index][iParam + 1];
                                                                level = 0;
                                                            }
                                                            else
                                                                level = iParam;
                                                            // установка данных в зависимости от типа
                                                            propLevel[level] = GetValueOnType(propInfo.Type, indexProp[iParam]);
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
                }
            }
            /// <summary>
            /// Appends the ability and indexes it by ID. A second ability with an existing ID makes
            /// SortedDictionary.Add throw.
            /// </summary>
            public void Add(Ability ability)
            {
                _abilities.Add(ability);
                abilityFindByID.Add(ability.ID, ability);
            }
            public Ability FindAbilityByID(string ID)
            {
                if (abilityFindByID.ContainsKey(ID))
                    return abilityFindByID[ID];
                else
                    return null;
            }
            /// <summary>
            /// Fills every empty slot, in every level of every ability and special properties
            /// included, with the empty value of its type, so equality tests and the casts in ToWE
            /// never meet null. It runs once; ReadWE clears the flag so that new or changed slots
            /// get filled on the next call.
            /// </summary>
            public void SetDefaultValue(AbilityPropertyData propData)
            {
                if (IsSetDefaultValue)
                    return;
                for (int i = 0; i < _abilities.Count; i++)
                {
                    Ability ability = _abilities[i];
                    int countProp = ability.Count;
                    for (int j = 0; j < countProp; j++)
                    {
                        LevelProperty prop = ability[j];
                        foreach(KeyValuePair<int, LevelPropertyLevel> kv in prop.propertyLevels)
                        {
                            LevelPropertyLevel propLevel = kv.Value;
                            for (int iPar = 0; iPar < propLevel.propInfo.CountParameters; iPar++)
                                if (propLevel[iPar] == null)
                                {
                                    switch (propLevel.propInfo.Type)
                                    {
                                        case ValueType.Bool:
                                            propLevel[iPar] = false;
                                            break;
                                        case ValueType.Int:
                                            propLevel[iPar] = 0;
                                            break;
                                        case ValueType.String:
                                            propLevel[iPar] = "";
                                            break;
                                        case ValueType.Real:
                                        case ValueType.Unreal:
                                            propLevel[iPar] = 0.0;
                                            break;
                                        case ValueType.List:
                                            propLevel[iPar] = "";
                                            break;
                                    }
                                }
                        }
                    }
                }
                IsSetDefaultValue = true;
            }
            /// <summary>
            /// Lays a map's binary ability file over the loaded abilities. After a four-byte header
            /// come two tables: the first changes abilities that already exist, and the second
            /// creates abilities from a parent. Each property record holds a parameter ID, a
            /// four-byte type tag, a level, a Data value, the value itself and four more bytes.
            /// Records that cannot be applied are still read through, so that pos stays aligned.
            /// </summary>
            public void ReadWE(string folder, AbilityPropertyData propData, WarFiles.LocaleStrings locStrings)
            {
                if (!File.Exists(folder + WE_file))
                    return;
                byte[] objFileByte = File.ReadAllBytes(folder + WE_file);

                // Position 4 steps over the file header.
                int pos = 4;
                // The while loop runs exactly twice: once for the table of changed abilities and
                // once for the table of new ones.
                bool isFirstStep = true;
                while(true)
                {
                    // Entry count of the current table.
                    int count = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                    for (int iValues = 0; iValues < count; iValues++)
                    {
                        string parentID;
                        Ability ability = null;
                        bool add;
                        // Keys of records already applied to this entry. A later record with the
                        // same key is read but not stored, so the first one wins.
                        List<string> addedIDs = new List<string>();
                        if (isFirstStep)
                        {
                            // In the first table an entry names an existing ability, and the four
                            // bytes that follow are stepped over. An unknown ID leaves ability
                            // null, and the entry's records are only read.
                            parentID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            ability = FindAbilityByID(parentID);
                            pos += 4;
                        }
                        else
                        {
                            // In the second table an entry gives the parent ID and then the new
                            // ID. The new ability is created only when the parent is known; it
                            // copies all of the parent's levels and values and is added under the
                            // new ID, which throws if that ID already exists.
                            string parent = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            Ability parentAbility = FindAbilityByID(parent);
                            parentID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            // создать новую способность
                            if (parentAbility != null)
                            {
                                ability = new Ability(parentID, parent, propData);
                                ability.CopyProperties(parentAbility);
                                Add(ability);
                            }
                        }

                        add = ability != null;
                        // Number of property records in this entry. Every one of them is read,
                        // even when the entry is not applied.
                        int countProp = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                        for (int iProps = 0; iProps < countProp; iProps++)
                        {
                            string propID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            // A fourth character with code 0 is dropped, so a three-character
                            // parameter ID padded with a zero matches the ID stored from the
                            // metadata.
                            if (propID[3] == 0)
                                propID = propID.Substring(0, 3);
                            int propParamIndex = 0;
                            CommonPropertyInfo propInfo = propData.GetPropByParamID(propID, ref propParamIndex);
                            LevelProperty prop = null;
                            // Only the first byte of the type tag is used. The tag decides how the
                            // value is laid out, while the property's own Type decides how it is
                            // decoded.
                            byte valType = objFileByte[pos];
                            // pos moves past the whole four-byte tag.
                            pos += 4;
                            int level = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                            int data = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                            // Key for duplicate detection: parameter ID, Data and level written
                            // together, so ID "Xyz1" with Data 2 and level 3 gives "Xyz123".
                            string addIndex = propID + data.ToString() + level.ToString();
                            // A record is skipped when its parameter ID is unknown or was already
                            // applied. Past that test, a non-level property accepts only level 0
                            // and a level property only levels of 1 or more, with no upper limit
                            // here.
                            bool doNotRead = propInfo == null || addedIDs.Contains(addIndex);
                            if (!doNotRead)
                            {
                                if (!propInfo.IsLevelProp)
                                    doNotRead = level != 0;
                                else
                                    doNotRead = level < 1;
                                if (add)
                                {
                                    // берется свойство способности
                                    int indGlobProp = propData.GetPropIndexByName(propInfo.Name);
                                    // A common property is found by name. Otherwise the name and
                                    // the record's Data select one of the ability's special
                                    // properties, and a record for a special property the ability
                                    // lacks is skipped.
                                    if (indGlobProp != -1)
                                        prop = ability[indGlobProp];
                                    else
                                    {
                                        bool isAdd;
                                        prop = ability.GetSpecialProperty(propInfo.Name, data, out isAdd);
                                        if(!isAdd)
                                            doNotRead = true;
                                    }
                                }
                            }
                            // игнорирование чтения
                            if (doNotRead)
                            {
                                // Skipping a record: a type-3 value is a string that is read and
                                // dropped, followed by four bytes; any other value takes eight
                                // bytes, the value and the trailing four.
                                if (valType == 3)
                                {
                                    Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                    pos += 4;
                                }
                                else
                                    pos += 8;
                            }
                            else
                            {
                                ValueType propType = propInfo.Type;
                                object value = null;
                                // A string record for a property that is neither String nor List:
                                // the text is turned into bytes, padded with zeros to at least
                                // four, and decoded from those bytes as the property's binary
                                // type. Two bytes of text become those two bytes plus two zero
                                // bytes. Every other combination is decoded straight from the file
                                // by the property's Type.
                                if (valType == 3) // вставка значения в случае строки в таблице
                                    if (propType != ValueType.String && propType != ValueType.List)
                                    {
                                        string text = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                        byte[] toBytes = SlkEncoding.GetBytes(text);
                                        byte[] fullBytes;
                                        if (toBytes.Length < 4)
                                        {
                                            fullBytes = new byte[4];
                                            Functions.InsertBytes(ref fullBytes, 0, toBytes);
                                        }
                                        else
                                            fullBytes = toBytes;
                                        int bytesPos = 0;
                                        switch (propType)
                                        {
                                            case ValueType.Bool:
                                                value = Functions.ConvertWEValue.ToBool(ref fullBytes, ref bytesPos);
                                                break;
                                            case ValueType.Int:
                                                value = Functions.ConvertWEValue.ToInt(ref fullBytes, ref bytesPos);
                                                break;
                                            case ValueType.Real:
                                            case ValueType.Unreal:
                                                value = Functions.ConvertWEValue.ToReal(ref fullBytes, ref bytesPos);
                                                break;
                                        }
                                        pos += 4;
                                    }
                                    else
                                        switch (propType)
                                        {
                                            case ValueType.Bool:
                                                value = Functions.ConvertWEValue.ToBool(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.Int:
                                                value = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.String:
                                                value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                                break;
                                            case ValueType.Real:
                                            case ValueType.Unreal:
                                                value = Functions.ConvertWEValue.ToReal(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.List:
                                                value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, true);
                                                break;
                                        }
                                else
                                    switch (propType)
                                    {
                                        case ValueType.Bool:
                                            value = Functions.ConvertWEValue.ToBool(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.Int:
                                            value = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.String:
                                            value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                            break;
                                        case ValueType.Real:
                                        case ValueType.Unreal:
                                            value = Functions.ConvertWEValue.ToReal(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.List:
                                            value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, true);
                                            break;
                                    }
                                // Four trailing bytes follow every value.
                                pos += 4;
                                if (add) // вставка значения
                                {
                                    if (propType == ValueType.List || propType == ValueType.String)
                                    {
                                        // Localizable strings are resolved through the locale
                                        // table before they are stored.
                                        if (propInfo.CanLocaleString)
                                            value = locStrings.GetStringFromWE((string)value);
                                    }
                                    // Creates the level when it is missing, then writes the value
                                    // into the slot the parameter ID maps to. The setter stores
                                    // both the written form and the comparison form.
                                    if (!prop.HaveLevel(level))
                                        prop.Add(new LevelPropertyLevel(level, propInfo));
                                    prop[level][propParamIndex] = value;
                                    addedIDs.Add(addIndex);
                                }
                            }
                        }
                    }
                    if (isFirstStep)
                        isFirstStep = false;
                    else
                        break;
                }

                // New and changed slots may be null, so SetDefaultValue must run again before
                // Recover.
                IsSetDefaultValue = false;
            }
            /// <summary>
            /// Writes the map's ability file as differences from warData. An ability that also
            /// exists in warData goes into the first table when any compared property differs, and
            /// is left out when all of them match. Any other ability goes into the second table,
            /// with its base ability as parent: taken from warData, or newly built with default
            /// values when warData lacks it. Before writing, the race, hero and item flags are set
            /// from how units and items use each ability.
            /// </summary>
            public void Recover(AbilityData warData, AbilityPropertyData propData, UnitData unitData, UnitPropertyData unitPropData, ItemData itemData, ItemPropertyData itemPropData, WarFiles.LocaleStrings locStrings, string folder)
            {
                if (!IsSetDefaultValue)
                    throw new Exception("У восстанавливаемых способностей не был вызван метод SetDefaultValue.");
                if (!warData.IsSetDefaultValue)
                    throw new Exception("У способностей, на основе которых восстанавливать, не был вызван метод SetDefaultValue.");
                // objParents[i] holds the parent used for ability i, or null when the ability is
                // not written. addID[i] tells the changed-existing table (true) from the new table
                // (false).
                Ability[] objParents = new Ability[Count];
                bool[] addID = new bool[Count];
                // These counters are written as the sizes of the two tables.
                int countNotChange = 0;
                int countAdded = 0;
                for (int i = 0; i < Count; i++)
                {
                    Ability o = this[i];
                    Ability parentObj = warData.FindAbilityByID(o.ID);
                    if (parentObj != null)
                    {
                        // GetEqualPoints returns -1 when every compared property matches. Such
                        // abilities keep a null parent and are not written.
                        if (this[i].GetEqualPoints(parentObj) != -1)
                        {
                            objParents[i] = parentObj;
                            addID[i] = true;
                            countNotChange++;
                        }
                        continue;
                    }

                    parentObj = warData.FindAbilityByID(o.BaseID);
                    if (parentObj == null)
                    {
                        // When warData has no ability with the base ID, a new ability of that ID
                        // with default values becomes the parent, so ToWE writes every slot that
                        // differs from the empty defaults.
                        parentObj = new Ability(o.BaseID, o.BaseID, propData);
                        parentObj.SetDefaultValue(propData);
                    }
                    objParents[i] = parentObj;
                    addID[i] = false;
                    countAdded++;
                }
                // Catalog indexes of the race, hero, item and levels properties. All four must
                // exist in the catalog, because the indexes are used directly below.
                int raceIndex = propData.GetPropIndexByName("race");
                int heroIndex = propData.GetPropIndexByName("hero");
                int itemIndex = propData.GetPropIndexByName("item");
                int levelsIndex = propData.GetPropIndexByName("levels");

                // Indexes of the ability-list properties in the unit and item catalogs.
                int unitAbList = unitPropData.GetPropIndexByName("abilList");
                int unitHeroAbList = unitPropData.GetPropIndexByName("heroAbilList");
                int itemAbilList = itemPropData.GetPropIndexByName("abilList");
                HashSet<string> addedListAbilityID = new HashSet<string>();
                HashSet<string> addedHeroListAbilityID = new HashSet<string>();
                HashSet<string> addedItemAbilityID = new HashSet<string>();
                // Collects every ability ID named in any unit's ability list, any unit's hero
                // ability list and any item's ability list. Each list is read from slot 0 through
                // the indexer, which returns the comparison form, and split on commas; the
                // HashSets keep each ID once.
                for (int i = 0; i < unitData.Count; i++)
                {
                    string[] abilList = ((string)unitData[i][unitAbList][0]).Split(',');
                    foreach (string ID in abilList)
                        if (!addedListAbilityID.Contains(ID))
                            addedListAbilityID.Add(ID);
                    string[] abilHeroList = ((string)unitData[i][unitHeroAbList][0]).Split(',');
                    foreach (string ID in abilHeroList)
                        if (!addedHeroListAbilityID.Contains(ID))
                            addedHeroListAbilityID.Add(ID);
                }
                for (int i = 0; i < itemData.Count; i++)
                {
                    string[] abilList = ((string)itemData[i][itemAbilList][0]).Split(',');
                    foreach (string ID in abilList)
                        if (!addedItemAbilityID.Contains(ID))
                            addedItemAbilityID.Add(ID);
                }
                // Race values given to abilities that are not already in warData.
                string raceHumanPat = "human";
                string raceOtherPat = "other";

                // установка иерархии + подгонка значений по умолчанию для корректной записи, чтобы не записывались лишние параметры
                for (int i = 0; i < Count; i++)
                {
                    Ability parent = objParents[i];
                    if (parent != null)
                    {
                        Ability child = this[i];
                        bool isInMap = false;
                        // The first set that holds the ID decides the flags: the unit list gives
                        // hero false and item false, the hero list gives hero true, and the item
                        // list gives item true.
                        if (addedListAbilityID.Contains(child.ID))
                        {
                            child[heroIndex][0][0] = false;
                            child[itemIndex][0][0] = false;
                            isInMap = true;
                        }
                        else if (addedHeroListAbilityID.Contains(child.ID))
                        {
                            child[heroIndex][0][0] = true;
                            child[itemIndex][0][0] = false;
                            isInMap = true;
                        }
                        else if (addedItemAbilityID.Contains(child.ID))
                        {
                            child[heroIndex][0][0] = false;
                            child[itemIndex][0][0] = true;
                            isInMap = true;
                        }
                        // An ability already in warData copies its parent's race. A new ability
                        // used on the map gets "human". An unused new ability gets "other", with
                        // the hero flag set only when it has more than one level: levels 3 gives
                        // hero true and item false, levels 1 gives both false. The levels value
                        // must be a boxed int for the cast.
                        if (addID[i])
                            child[raceIndex][0][0] = parent[raceIndex][0][0];
                        else
                        {
                            if (isInMap)
                                child[raceIndex][0][0] = raceHumanPat;
                            else
                            {
                                child[raceIndex][0][0] = raceOtherPat;
                                if((int)child[levelsIndex][0][0] <= 1)
                                {
                                    child[heroIndex][0][0] = false;
                                    child[itemIndex][0][0] = false;
                                }
                                else
                                {
                                    child[heroIndex][0][0] = true;
                                    child[itemIndex][0][0] = false;
                                }
                            }
                        }
                    }
                }
                // если перезапись невозможна, просто выйти
                if (countNotChange == 0 && countAdded == 0)
                    return;
                // вывод данных
                byte[] toData = new byte[4] { 2, 0, 0, 0 };
                // This point is reached only when at least one ability has a parent; otherwise
                // Recover has already returned without creating a file. File.Create replaces any
                // existing file, which receives the four header bytes, the count and records of
                // changed abilities, then the count and records of new ones. Each count equals its
                // number of records, because a counter goes up exactly when a parent is recorded
                // for its table.
                FileStream fileWrite = File.Create(folder + WE_file);
                fileWrite.Write(toData, 0, 4);
                fileWrite.Write(Functions.ValueToWE(countNotChange), 0, 4);
                for (int i = 0; i < Count; i++)
                    if (objParents[i] != null && addID[i])
                    {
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

        internal class Unit : SimpleCommonObject<UnitProperty, UnitPropertyInfo>
        {
            public Unit(string ID, CommonPropertyData<UnitPropertyInfo> propData) : base(ID, propData)
            {

            }
            /// <summary>
            /// Called from the SimpleCommonObject constructor once per catalog entry, in catalog
            /// order.
            /// </summary>
            protected override UnitProperty NewObjProp(UnitPropertyInfo propInfo)
            {
                return new UnitProperty(propInfo);
            }
        }

        internal class Item : SimpleCommonObject<ItemProperty, ItemPropertyInfo>
        {
            public Item(string ID, CommonPropertyData<ItemPropertyInfo> propData) : base(ID, propData)
            {

            }
            protected override ItemProperty NewObjProp(ItemPropertyInfo propInfo)
            {
                return new ItemProperty(propInfo);
            }
        }

        internal class Buff : SimpleCommonObject<BuffProperty, BuffPropertyInfo>
        {
            public Buff(string ID, CommonPropertyData<BuffPropertyInfo> propData) : base(ID, propData)
            {

            }
            protected override BuffProperty NewObjProp(BuffPropertyInfo propInfo)
            {
                return new BuffProperty(propInfo);
            }
        }

        internal class Destructable : SimpleCommonObject<DestructableProperty, DestructablePropertyInfo>
        {
            public Destructable(string ID, CommonPropertyData<DestructablePropertyInfo> propData) : base(ID, propData)
            {

            }
            protected override DestructableProperty NewObjProp(DestructablePropertyInfo propInfo)
            {
                return new DestructableProperty(propInfo);
            }
        }

        /// <summary>
        /// An object made of level properties, one per catalog entry at the same index. Non-level
        /// properties get a single level 0, and level properties start with no levels, which the
        /// readers add as values arrive.
        /// </summary>
        internal class CommonLevelObject
        {
            public string ID;
            protected List<LevelProperty> objProperties = new List<LevelProperty>();
            /// <summary>
            /// Copied from the catalog when the object is built; GetEqualPoints compares its count
            /// of matching properties against this number.
            /// </summary>
            public int CountCompareProperty { get; private set; }
            public CommonLevelObject(string ID, CommonPropertyData<CommonPropertyInfo> propData)
            {
                this.ID = ID;
                int propCount = propData.Count;

                for (int i = 0; i < propCount; i++)
                {
                    CommonPropertyInfo propInfo = propData[i];
                    LevelProperty prop = new LevelProperty(propInfo);
                    if (!propInfo.IsLevelProp)
                    {
                        prop.Add(new LevelPropertyLevel(0, propInfo));
                    }
                    objProperties.Add(prop);
                }
                CountCompareProperty = propData.CountCompareProperty;
            }
            public LevelProperty this[int index]
            {
                get
                {
                    return objProperties[index];
                }
            }
            /// <summary>
            /// Counts the properties that take part in comparison and are equal under LevelProperty
            /// ==, which requires the same set of levels with equal comparison values in each.
            /// Returns -1 when the count reaches CountCompareProperty, meaning every compared
            /// property matches, and otherwise the count itself: 40 compared properties of which 38
            /// match give 38. Both objects must come from the same catalog, since properties are
            /// paired by index.
            /// </summary>
            public int GetEqualPoints(CommonLevelObject obj2)
            {
                int countSame = 0;
                for (int i = 0; i < objProperties.Count; i++)
                {
                    if (objProperties[i].propInfo.Compare && objProperties[i] == obj2.objProperties[i])
                        countSame++;
                }
                if (countSame == CountCompareProperty)
                    return -1;
                else
                    return countSame;
            }
            /// <summary>
            /// Builds one object record. Bytes 0 to 3 hold the object ID when it equals the base
            /// ID; otherwise they hold the base ID and bytes 4 to 7 hold the new ID. Bytes 8 to 11
            /// get the number of parameter records, and the records follow from byte 12. Only
            /// parameters that differ from the base, or levels the base lacks, produce records.
            /// </summary>
            public byte[] ToWE(CommonLevelObject objBase, WarFiles.LocaleStrings locStrings)
            {
                int countNotSame = 0;
                // Records start at byte 12, and the buffer starts at 128 bytes.
                int sizeElem = 128;
                byte[] convWE = new byte[sizeElem];

                if (ID == objBase.ID)
                    Functions.InsertBytes(ref convWE, 0, SlkEncoding.GetBytes(ID));
                else
                {
                    Functions.InsertBytes(ref convWE, 0, SlkEncoding.GetBytes(objBase.ID));
                    Functions.InsertBytes(ref convWE, 4, SlkEncoding.GetBytes(ID));
                }

                int dataIndex = 12;
                for (int i = 0; i < objProperties.Count; i++)
                {
                    // Properties with Write false are left out of both the record and the count.
                    if (objProperties[i].propInfo.Write)
                    {
                        byte[] convProp = objProperties[i].ToWE(objBase[i], ref countNotSame, locStrings);
                        if (convProp != null)
                        {
                            // The buffer grows in 128-byte steps until the next record fits: with
                            // 100 bytes used and a 40-byte record, it grows from 128 to 256.
                            if (dataIndex + convProp.Length > sizeElem)
                            {
                                do
                                {
                                    sizeElem += 128;
                                }
                                while (dataIndex + convProp.Length > sizeElem);
                                Array.Resize<byte>(ref convWE, sizeElem);
                            }
                            Functions.InsertBytes(ref convWE, dataIndex, convProp);
                            dataIndex += convProp.Length;
                        }
                    }
                }

                // The record count is known only after every property has added its own records,
                // so it is written last into the space left at byte 8.
                Functions.InsertBytes(ref convWE, 8, Functions.ValueToWE(countNotSame));

                // Cuts the buffer down to the bytes actually used.
                Array.Resize<byte>(ref convWE, dataIndex);

                return convWE;
            }

            /// <summary>
            /// Copies every level of the parent into the property at the same index, creating
            /// levels that are missing. Levels the child has and the parent lacks stay as they are.
            /// </summary>
            public void CopyProperties(CommonLevelObject parentObj)
            {
                for(int i = 0; i < objProperties.Count; i++)
                {
                    objProperties[i].Copy(parentObj[i]);
                }
            }
        }

        /// <summary>
        /// Ability object. Its first CountCommon properties follow the catalog's common list; the
        /// rest are special properties chosen first by the base ID and then by the ability's own
        /// ID. Two abilities are compared and written position by position, so a parent and a child
        /// need matching layouts.
        /// </summary>
        internal class Ability
        {
            public int Count { get; private set; }
            /// <summary>
            /// Boundary between common and special properties; GetSpecialProperty searches only
            /// from here up to Count.
            /// </summary>
            private int CountCommon;
            /// <summary>
            /// Number of properties that must all be equal for GetEqualPoints to report two
            /// abilities as identical.
            /// </summary>
            private int CountCompare;
            public string ID { get; private set; }
            public string BaseID { get; private set; }
            /// <summary>
            /// Common properties first, then special ones. For the common part, indexes match the
            /// AbilityPropertyData indexes.
            /// </summary>
            private List<LevelProperty> abilProperties = new List<LevelProperty>();
            public Ability(string ID, string baseID, AbilityPropertyData propData)
            {
                this.ID = ID;
                this.BaseID = baseID;
                int propCount = propData.Count;

                // определение общих значений обычных свойств (если это уровень, то все значения) по умолчанию
                for (int i = 0; i < propCount; i++)
                {
                    CommonPropertyInfo propInfo = propData[i];
                    LevelProperty prop = new LevelProperty(propInfo);
                    // Non-level properties get level 0; level properties get levels 1 to
                    // DefaultLevelCount, all with empty slots.
                    if (!propInfo.IsLevelProp)
                    {
                        prop.Add(new LevelPropertyLevel(0, propInfo));
                    }
                    else
                        for (int j = 1; j <= propInfo.DefaultLevelCount; j++)
                            prop.Add(new LevelPropertyLevel(j, propInfo));
                    abilProperties.Add(prop);
                }

                // определить список специальных свойств
                CountCommon = propData.Count;
                // Special properties picked for the base ID always get levels 1 to
                // DefaultLevelCount and never level 0.
                List<CommonPropertyInfo> specialProps = propData.GetAbilitySpecialProps(baseID);

                foreach (CommonPropertyInfo propInfo in specialProps)
                {
                    LevelProperty prop = new LevelProperty(propInfo);

                    for (int j = 1; j <= propInfo.DefaultLevelCount; j++)
                        prop.Add(new LevelPropertyLevel(j, propInfo));
                    abilProperties.Add(prop);
                }

                // определить особые свойства последнего объекта
                if (ID != baseID)
                {
                    // Count is set here so that GetSpecialProperty can see the special properties
                    // already added. The own-ID loop then skips any name and Data pair that is
                    // already present, so no special property is added twice.
                    Count = abilProperties.Count;
                    specialProps = propData.GetAbilitySpecialProps(ID);
                    foreach (CommonPropertyInfo propInfo in specialProps)
                    {
                        bool isAdd;
                        // Uses the Data of slot 0 as the key, the same key the readers use.
                        GetSpecialProperty(propInfo.Name, propInfo[0].Data, out isAdd);
                        if (!isAdd)
                        {
                            LevelProperty prop = new LevelProperty(propInfo);
                            for (int j = 1; j <= propInfo.DefaultLevelCount; j++)
                                prop.Add(new LevelPropertyLevel(j, propInfo));
                            abilProperties.Add(prop);
                        }
                    }
                }
                // Final count: common plus special properties.
                Count = abilProperties.Count;
                // Compared common properties plus every special property: with 50 compared common
                // properties and 8 special ones, the result is 58.
                CountCompare = propData.CountCompareProperty + Count - CountCommon;
            }
            public LevelProperty this[int index]
            {
                get
                {
                    return abilProperties[index];
                }
                set
                {
                    abilProperties[index] = value;
                }
            }
            /// <summary>
            /// Finds a special property by name and by the Data value of its first parameter. The
            /// SLK reader passes the letter index as data, and ReadWE passes the record's Data.
            /// </summary>
            public LevelProperty GetSpecialProperty(string propName, int data, out bool haveProp)
            {
                for (int i = CountCommon; i < Count; i++)
                {
                    if (propName == abilProperties[i].propInfo.Name && abilProperties[i].propInfo[0].Data == data)
                    {
                        haveProp = true;
                        return abilProperties[i];
                    }
                }
                haveProp = false;
                return null;
            }
            /// <summary>
            /// Same rule as CommonLevelObject.GetEqualPoints, with special properties included both
            /// in the comparison and in CountCompare.
            /// </summary>
            public int GetEqualPoints(Ability ability2)
            {
                int countSame = 0;
                for (int i = 0; i < abilProperties.Count; i++)
                {
                    if (abilProperties[i].propInfo.Compare && abilProperties[i] == ability2.abilProperties[i])
                        countSame++;
                }
                if (countSame == CountCompare)
                    return -1;
                else
                    return countSame;
            }
            /// <summary>
            /// Same record layout as CommonLevelObject.ToWE, except that no property is filtered
            /// out by Write.
            /// </summary>
            public byte[] ToWE(Ability abilityBase, WarFiles.LocaleStrings locStrings)
            {
                int countNotSame = 0;
                int sizeElem = 128;
                byte[] convWE = new byte[sizeElem];

                if (ID == abilityBase.ID)
                    Functions.InsertBytes(ref convWE, 0, SlkEncoding.GetBytes(ID));
                else
                {
                    Functions.InsertBytes(ref convWE, 0, SlkEncoding.GetBytes(abilityBase.ID));
                    Functions.InsertBytes(ref convWE, 4, SlkEncoding.GetBytes(ID));
                }

                int dataIndex = 12;
                for (int i = 0; i < abilProperties.Count; i++)
                {
                    byte[] convProp = abilProperties[i].ToWE(abilityBase.abilProperties[i], ref countNotSame, locStrings);
                    if (convProp != null)
                    {
                        if (dataIndex + convProp.Length > sizeElem)
                        {
                            do
                            {
                                sizeElem += 128;
                            }
                            while (dataIndex + convProp.Length > sizeElem);
                            Array.Resize<byte>(ref convWE, sizeElem);
                        }
                        Functions.InsertBytes(ref convWE, dataIndex, convProp);
                        dataIndex += convProp.Length;
                    }
                }

                Functions.InsertBytes(ref convWE, 8, Functions.ValueToWE(countNotSame));

                Array.Resize<byte>(ref convWE, dataIndex);

                return convWE;
            }

            /// <summary>
            /// Fills the empty slots of one ability. Recover uses it for a base ability built from
            /// scratch, which never passes through the collection's SetDefaultValue.
            /// </summary>
            public void SetDefaultValue(AbilityPropertyData propData)
            {
                for (int i = 0; i < Count; i++)
                {
                    LevelProperty prop = abilProperties[i];
                    foreach (var kv in prop.propertyLevels)
                    {
                        LevelPropertyLevel propLevel = kv.Value;
                        for (int iPar = 0; iPar < propLevel.propInfo.CountParameters; iPar++)
                            if (propLevel[iPar] == null)
                            {
                                switch (propLevel.propInfo.Type)
                                {
                                    case ValueType.Bool:
                                        propLevel[iPar] = false;
                                        break;
                                    case ValueType.Int:
                                        propLevel[iPar] = 0;
                                        break;
                                    case ValueType.String:
                                        propLevel[iPar] = "";
                                        break;
                                    case ValueType.Real:
                                    case ValueType.Unreal:
                                        propLevel[iPar] = 0.0;
                                        break;
                                    case ValueType.List:
                                        propLevel[iPar] = "";
                                        break;
                                }
                            }
                    }
                }
            }

            /// <summary>
            /// Copies levels and values from the parent position by position; ReadWE uses it when
            /// it creates a new ability from its parent.
            /// </summary>
            public void CopyProperties(Ability parentAbility)
            {
                for(int i = 0; i < abilProperties.Count; i++)
                {
                    abilProperties[i].Copy(parentAbility[i]);
                }
            }
        }

        internal abstract partial class SimpleCommonObjectData<T, T2, T3> where T : SimpleCommonObject<T2, T3>
            where T2 : CommonProperty<T3> where T3 : CommonPropertyInfo, new()
        {
            /// <summary>
            /// Lookup from ID to object; Add keeps it in step with _objects.
            /// </summary>
            protected SortedDictionary<string, T> objFindByID;
            protected List<T> _objects;
            /// <summary>
            /// Set by SetDefaultValue and cleared by ReadWE.
            /// </summary>
            private bool IsSetDefaultValue;
            /// <summary>
            /// Both are set by Constr_Init in each subclass: the list of data files and the name of
            /// the map's binary file.
            /// </summary>
            protected string[] files;
            protected string WE_file;
            protected abstract void Constr_Init();
            /// <summary>
            /// Factory ReadWE uses to create objects of the concrete type for IDs found only in the
            /// map file.
            /// </summary>
            protected abstract T NewObj(string ID, CommonPropertyData<T3> propData);
            public int Count
            {
                get
                {
                    return _objects.Count;
                }
            }
            public T this[int index]
            {
                get
                {
                    return _objects[index];
                }
            }
            /// <summary>
            /// Throws if the ID is already present, from SortedDictionary.Add.
            /// </summary>
            public void Add(T obj)
            {
                _objects.Add(obj);
                objFindByID.Add(obj.ID, obj);
            }
            public T FindObjectByID(string ID)
            {
                if (objFindByID.ContainsKey(ID))
                    return objFindByID[ID];
                else
                    return null;
            }
            /// <summary>
            /// Fills every empty slot of every object's properties with the empty value of its
            /// type: false, 0, "", 0.0, or "" for lists. The test reads the comparison form, and
            /// the setter writes both forms.
            /// </summary>
            public void SetDefaultValue(CommonPropertyData<T3> propData)
            {
                if (IsSetDefaultValue)
                    return;
                int countProps = propData.Count;
                for (int i = 0; i < _objects.Count; i++)
                {
                    SimpleCommonObject<T2,T3> obj = _objects[i];
                    for (int iProps = 0; iProps < countProps; iProps++)
                    {
                        // The slot count comes from the catalog, which must match the arrays each
                        // property was built with.
                        for (int j = 0; j < propData[iProps].CountParameters; j++)
                            if (obj[iProps][j] == null)
                            {
                                CommonPropertyInfo prop = propData[iProps];
                                ValueType valueType = prop.Type;
                                switch (valueType)
                                {
                                    case ValueType.Bool:
                                        obj[iProps][j] = false;
                                        break;
                                    case ValueType.Int:
                                        obj[iProps][j] = 0;
                                        break;
                                    case ValueType.String:
                                        obj[iProps][j] = "";
                                        break;
                                    case ValueType.Real:
                                    case ValueType.Unreal:
                                        obj[iProps][j] = 0.0;
                                        break;
                                    case ValueType.List:
                                        obj[iProps][j] = "";
                                        break;
                                }
                            }
                    }
                }
                IsSetDefaultValue = true;
            }
            /// <summary>
            /// Lays a map's binary file over objects without levels. It uses the same two-table
            /// layout as the other readers, but a property record has no level or Data field:
            /// parameter ID, four-byte type tag, value, and four trailing bytes. Unlike abilities,
            /// an entry in the second table always creates its object, copying the parent's values
            /// only when the parent is known.
            /// </summary>
            public void ReadWE(string folder, CommonPropertyData<T3> propData, WarFiles.LocaleStrings locStrings)
            {
                if (!File.Exists(folder + WE_file))
                    return;
                byte[] objFileByte = File.ReadAllBytes(folder + WE_file);

                // Position 4 steps over the file header.
                int pos = 4;
                bool isFirstStep = true;
                while (true)
                {
                    int count = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                    for (int iValues = 0; iValues < count; iValues++)
                    {
                        string parentID;
                        T obj = null;
                        bool add;
                        List<string> addedIDs = new List<string>();
                        if (isFirstStep)
                        {
                            parentID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            obj = FindObjectByID(parentID);
                            pos += 4;
                        }
                        else
                        {
                            string parent = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            T objParent = FindObjectByID(parent);
                            parentID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            // создать новый объект
                            obj = NewObj(parentID, propData);
                            if (objParent != null)
                                obj.CopyProperties(objParent);
                            Add(obj);
                        }

                        add = obj != null;
                        int countProp = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                        for (int iProps = 0; iProps < countProp; iProps++)
                        {
                            string propID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            int propParamIndex = 0;
                            // Maps the parameter ID to a catalog index and sets propParamIndex to
                            // the slot. -1 means the ID is unknown, and the record is read
                            // through.
                            int propIndex = propData.GetPropIndexByParamID(propID, ref propParamIndex);
                            byte valType = objFileByte[pos];
                            pos += 4;
                            CommonPropertyInfo prop;
                            // Duplicates are detected by parameter ID alone, since there are no
                            // levels; within an entry, the first record for an ID wins.
                            bool doNotRead = propIndex == -1 || addedIDs.Contains(propID);
                            if (doNotRead) // игнорирование чтения
                            {
                                // Skipped records: a type-3 string followed by four bytes, or
                                // eight bytes otherwise, so pos ends at the next record.
                                if (valType == 3)
                                {
                                    Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                    pos += 4;
                                }
                                else
                                    pos += 8;
                            }
                            else
                            {
                                prop = propData[propIndex];
                                ValueType propType = prop.Type;
                                object value = null;
                                if (valType == 3) // вставка значения в случае строки в таблице
                                    if (propType != ValueType.String && propType != ValueType.List)
                                    {
                                        string text = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                        byte[] toBytes = SlkEncoding.GetBytes(text);
                                        byte[] fullBytes;
                                        if (toBytes.Length < 4)
                                        {
                                            fullBytes = new byte[4];
                                            Functions.InsertBytes(ref fullBytes, 0, toBytes);
                                        }
                                        else
                                            fullBytes = toBytes;
                                        int bytesPos = 0;
                                        switch (propType)
                                        {
                                            case ValueType.Bool:
                                                value = Functions.ConvertWEValue.ToBool(ref fullBytes, ref bytesPos);
                                                break;
                                            case ValueType.Int:
                                                value = Functions.ConvertWEValue.ToInt(ref fullBytes, ref bytesPos);
                                                break;
                                            case ValueType.Real:
                                            case ValueType.Unreal:
                                                value = Functions.ConvertWEValue.ToReal(ref fullBytes, ref bytesPos);
                                                break;
                                        }
                                        pos += 4;
                                    }
                                    else
                                        switch (propType)
                                        {
                                            case ValueType.Bool:
                                                value = Functions.ConvertWEValue.ToBool(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.Int:
                                                value = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.String:
                                                value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                                break;
                                            case ValueType.Real:
                                            case ValueType.Unreal:
                                                value = Functions.ConvertWEValue.ToReal(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.List:
                                                value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, true);
                                                break;
                                        }
                                else
                                    switch (propType)
                                    {
                                        case ValueType.Bool:
                                            value = Functions.ConvertWEValue.ToBool(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.Int:
                                            value = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.String:
                                            value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                            break;
                                        case ValueType.Real:
                                        case ValueType.Unreal:
                                            value = Functions.ConvertWEValue.ToReal(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.List:
                                            value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, true);
                                            break;
                                    }
                                // Four trailing bytes follow every value.
                                pos += 4;
                                if (add) // вставка значения
                                {
                                    if (propType == ValueType.List || propType == ValueType.String)
                                    {
                                        prop = propData[propIndex];
                                        if (prop.CanLocaleString)
                                            value = locStrings.GetStringFromWE((string)value);
                                    }
                                    // The setter fills both the written form and the comparison
                                    // form of the slot.
                                    obj[propIndex][propParamIndex] = value;
                                    addedIDs.Add(propID);
                                }
                            }
                        }
                    }
                    if (isFirstStep)
                        isFirstStep = false;
                    else
                        break;
                }

                // Values read here may leave slots null, so SetDefaultValue must run again.
                IsSetDefaultValue = false;
            }
            /// <summary>
            /// Extra condition a subclass can impose when pairing an object with a parent. This
            /// default accepts every pair; UnitData demands equal unitClass values.
            /// </summary>
            protected virtual bool Recover_SpecialCondition(SimpleCommonObject<T2, T3> obj, SimpleCommonObject<T2, T3> objParent) { return true; }
        }

        internal class UnitProperty : CommonProperty<UnitPropertyInfo>
        {
            public UnitProperty(UnitPropertyInfo propInfo) : base(propInfo)
            {

            }
        }
        internal class UnitPropertyInfo : CommonPropertyInfo
        {
            public UnitPropertyInfo()
            {

            }
        }

        /// <summary>
        /// Property catalog built from one metadata SLK. Subclasses supply the file and the name
        /// lists through Constr_Init, choose rows through ParameterCondition and set extra flags
        /// through Constr_AddProperty. All three are called from this constructor, so they run
        /// before the body of the subclass constructor.
        /// </summary>
        internal abstract class CommonPropertyData<T> where T : CommonPropertyInfo, new()
        {
            protected string metaFile;
            /// <summary>
            /// Names left out of comparison and out of output respectively; the constructor
            /// uppercases both.
            /// </summary>
            protected string[] propsNotCompare;
            protected string[] propsNotWrite;
            /// <summary>
            /// Lookup from property name to catalog index.
            /// </summary>
            protected SortedDictionary<string, int> propFindByName = new SortedDictionary<string, int>();
            /// <summary>
            /// Lookup from parameter ID to catalog index. Unlike the ability catalog, it stores the
            /// index, and GetPropIndexByParamID then finds the slot.
            /// </summary>
            protected SortedDictionary<string, int> propFindByParamID = new SortedDictionary<string, int>();
            protected List<T> _properties = new List<T>();
            protected abstract void Constr_Init();
            // проверка значения на нужность
            protected abstract bool ParameterCondition(string paramID);
            /// <summary>
            /// Hook for extra flags on a new property. It runs after the shared flags are set and
            /// before the property is added, so it can override them.
            /// </summary>
            protected abstract void Constr_AddProperty(ref T objectPropInfo, ref string[,] slkTable, int i, ref int[] metaFieldPos);
            public int Count
            {
                get
                {
                    return _properties.Count;
                }
            }
            /// <summary>
            /// Number of properties with Compare true.
            /// </summary>
            public int CountCompareProperty { get; private set; }
            public CommonPropertyData(string folder)
            {
                // A virtual call from the constructor reaches the subclass override before the
                // subclass constructor body runs, so Constr_Init must not depend on anything that
                // body sets.
                Constr_Init();

                // Both lists are uppercased in place once, so the later tests against
                // propName.ToUpper() ignore case.
                int i = 0;
                for (int len = propsNotCompare.Length; i < len; i++)
                    propsNotCompare[i] = propsNotCompare[i].ToUpper();
                i = 0;
                for (int len = propsNotWrite.Length; i < len; i++)
                    propsNotWrite[i] = propsNotWrite[i].ToUpper();

                if (metaFile == null)
                    throw new Exception("Не задан мета-файл.");
                // Row 0 of the table holds the headers that GetIndexs reads; data rows start at 1.
                string[,] slkTable = SlkReader.Read(folder + metaFile, SlkEncoding);
                int[] metaFieldPos = GetIndexs(ref slkTable);

                // GetLength(0) is the row count, header row included.
                int countIDs = slkTable.GetLength(0);
                string propName;
                for (int iIDs = 1; iIDs < countIDs; iIDs++)
                {
                    // Rows the subclass rejects are skipped before they are named, so they play no
                    // part in the catalog, the counter or the parameter-ID map.
                    if (!ParameterCondition(slkTable[iIDs, metaFieldPos[ID]]))
                        continue;

                    // Profile rows get uppercase names, matching the uppercase lookups of the TXT
                    // readers.
                    if (slkTable[iIDs, metaFieldPos[Slk]] == "Profile")
                        propName = slkTable[iIDs, metaFieldPos[Field]].ToUpper();
                    else
                        propName = slkTable[iIDs, metaFieldPos[Field]];
                    

                    int propIndex = GetPropIndexByName(propName);
                    
                    T objPropInfo;
                    int index;
                    // A further row for a known name only adds another parameter slot to that
                    // property; its flags come from the first row.
                    if (propIndex != -1)
                    {
                        objPropInfo = _properties[propIndex];
                        index = Convert.ToInt32(slkTable[iIDs, metaFieldPos[Index]]);
                    }
                    else
                    {
                        objPropInfo = new T();
                        objPropInfo.Name = propName;
                        objPropInfo.InFile = slkTable[iIDs, metaFieldPos[Slk]];
                        objPropInfo.Type = GetValueType(slkTable[iIDs, metaFieldPos[Type]]);
                        if (CheckAppendIndex(slkTable[iIDs, metaFieldPos[StringExt]]))
                            objPropInfo.CanLocaleString = true;
                        if (CheckAppendIndex(slkTable[iIDs, metaFieldPos[CaseSens]]))
                            objPropInfo.CaseSensetive = true;

                        // A name in propsNotWrite keeps the property in the catalog but makes
                        // every ToWE skip it.
                        for (int j = 0; j < propsNotWrite.Length; j++)
                            if (propName.ToUpper() == propsNotWrite[j])
                                objPropInfo.Write = false;

                        // Every new property counts as compared, unless its name is in
                        // propsNotCompare, in which case the count is taken back.
                        CountCompareProperty++;
                        for(int j = 0; j < propsNotCompare.Length; j++)
                            if (propName.ToUpper() == propsNotCompare[j])
                            {
                                objPropInfo.Compare = false;
                                CountCompareProperty--;
                                break;
                            }

                        index = Convert.ToInt32(slkTable[iIDs, metaFieldPos[Index]]);
                        // An INDEX of -1 means the whole value list is one parameter in slot 0,
                        // joined with commas by the TXT reader.
                        if (index == -1)
                        {
                            objPropInfo.AllValueParameter = true;
                            index = 0;
                        }

                        // Runs after the shared flags and before Add, so a subclass can mark level
                        // properties (doodads) or set append and repeat flags (upgrades).
                        Constr_AddProperty(ref objPropInfo, ref slkTable, iIDs, ref metaFieldPos);

                        Add(objPropInfo);
                        // Index of the property just added, stored in the parameter-ID map below.
                        propIndex = _properties.Count - 1;

                    }
                    CommonPropertyInfoParameter objPropInfoParam = new CommonPropertyInfoParameter();
                    objPropInfoParam.ID = slkTable[iIDs, metaFieldPos[ID]];
                    // Places the parameter at its INDEX slot. The info's setter pads the list with
                    // nulls, so a first row with INDEX 2 gives the slots null, null, parameter.
                    // The parameter-ID map entry added next throws if two rows share an ID. Data
                    // stays 0 in this catalog.
                    objPropInfo[index] = objPropInfoParam;

                    // добавление свойства в список глобальных свойств слоёв способностей
                    propFindByParamID.Add(objPropInfoParam.ID, propIndex);
                }
            }
            public T this[int index]
            {
                get
                {
                    return _properties[index];
                }
            }
            /// <summary>
            /// Appends the property and records its index under its name; a repeated name throws
            /// from SortedDictionary.Add.
            /// </summary>
            public void Add(T objectPropInfo)
            {
                _properties.Add(objectPropInfo);
                propFindByName.Add(objectPropInfo.Name, _properties.Count - 1);
            }
            public int GetPropIndexByName(string propName)
            {
                if (propFindByName.ContainsKey(propName))
                    return propFindByName[propName];
                else
                    return -1;
            }
            /// <summary>
            /// Returns the catalog index for a parameter ID and sets paramIndex to the slot that
            /// holds that ID, or returns -1 and leaves paramIndex unchanged. The open-ended loop
            /// depends on the ID being stored in the property's list, which the constructor does
            /// from the same row.
            /// </summary>
            public int GetPropIndexByParamID(string paramID, ref int paramIndex)
            {
                if (propFindByParamID.ContainsKey(paramID))
                {
                    T prop = _properties[propFindByParamID[paramID]];
                    int i = 0;
                    for (; ; i++)
                    {
                        if (prop[i].ID == paramID)
                        {
                            paramIndex = i;
                            break;
                        }
                    }
                    return propFindByParamID[paramID];
                }
                else
                    return -1;
            }
        }

        internal class ItemProperty : CommonProperty<ItemPropertyInfo>
        {
            public ItemProperty(ItemPropertyInfo propInfo) : base(propInfo)
            {

            }
        }
        internal class ItemPropertyInfo : CommonPropertyInfo
        {
            public ItemPropertyInfo()
            {

            }
        }

        internal class BuffProperty : CommonProperty<BuffPropertyInfo>
        {
            public BuffProperty(BuffPropertyInfo propInfo) : base(propInfo)
            {

            }
        }
        internal class BuffPropertyInfo : CommonPropertyInfo
        {
            public BuffPropertyInfo()
            {

            }
        }
        
        internal class DestructableProperty : CommonProperty<DestructablePropertyInfo>
        {
            public DestructableProperty(DestructablePropertyInfo propInfo) : base(propInfo)
            {

            }
        }
        internal class DestructablePropertyInfo : CommonPropertyInfo
        {
            public DestructablePropertyInfo()
            {

            }
        }

        /// <summary>
        /// Description of one property: name, source file, value type, flags, and its parameter
        /// slots, each holding a parameter ID and a Data value. Compare and Write default to true;
        /// the other flags default to false and the level numbers to 0.
        /// </summary>
        internal class CommonPropertyInfo
        {
            protected List<CommonPropertyInfoParameter> _Parameters = new List<CommonPropertyInfoParameter>();
            public string Name { get; set; }
            public string InFile { get; set; }
            public ValueType Type { get; set; }
            public bool CanLocaleString { get; set; }
            public bool CaseSensetive { get; set; }
            public int CountParameters
            {
                get
                {
                    return _Parameters.Count;
                }
            }

            /// <summary>
            /// True when one parameter holds the whole comma-joined value list.
            /// </summary>
            public bool AllValueParameter { get; set; }
            public bool Compare { get; set; }
            public bool Write { get; set; }
            /// <summary>
            /// Highest level that LevelObjectData accepts from TXT append indexes and from map
            /// files: 10 for the three special doodad properties, int.MaxValue for repeat upgrade
            /// properties.
            /// </summary>
            public int MaxLevel { get; set; }
            /// <summary>
            /// When set on a level property, the TXT reader in LevelObjectData uses the entry's
            /// index plus one as the level.
            /// </summary>
            public bool AppendIndex { get; set; }
            public bool IsLevelProp { get; set; }
            /// <summary>
            /// Number of levels pre-created for each ability, and the highest level the ability SLK
            /// reader accepts from numbered columns.
            /// </summary>
            public int DefaultLevelCount { get; set; }
            public CommonPropertyInfo()
            {
                Compare = true;
                Write = true;
            }
            /// <summary>
            /// The setter grows the list with null entries up to the index: setting slot 3 on an
            /// empty list gives four entries, the first three null, and CountParameters becomes 4.
            /// Objects size their slot arrays from CountParameters, so every parameter must be set
            /// before any object is created.
            /// </summary>
            public CommonPropertyInfoParameter this[int index]
            {
                get
                {
                    return _Parameters[index];
                }
                set
                {
                    while (index + 1 > _Parameters.Count)
                        _Parameters.Add(null);
                    _Parameters[index] = value;
                }
            }
        }

        /// <summary>
        /// Collection of CommonLevelObject objects, used for doodads and upgrades. The constructor
        /// reads SLK files through the subclass's Constr_ReadSlk and reads TXT files itself. ReadWE
        /// lays the map file over the objects, and Recover writes it back relative to a base
        /// collection.
        /// </summary>
        internal abstract class LevelObjectData
        {
            protected SortedDictionary<string, CommonLevelObject> objFindByID = new SortedDictionary<string, CommonLevelObject>();
            protected List<CommonLevelObject> _objects = new List<CommonLevelObject>();

            /// <summary>
            /// Set by SetDefaultValue, cleared by ReadWE, and checked on both collections by
            /// Recover.
            /// </summary>
            private bool IsSetDefaultValue;

            protected string[] files;
            protected string WE_file;
            /// <summary>
            /// Reads one SLK file into objects; the constructor calls it for each path ending in
            /// 'k'.
            /// </summary>
            protected abstract void Constr_ReadSlk(string folder, string slkFile, CommonPropertyData<CommonPropertyInfo> propData);
            protected abstract void Constr_Init();
            public int Count
            {
                get
                {
                    return _objects.Count;
                }
            }
            public CommonLevelObject this[int index]
            {
                get
                {
                    return _objects[index];
                }
            }
            /// <summary>
            /// Constr_Init runs first, as a virtual call from the constructor, and must set files
            /// and WE_file; an empty file list or an unset WE file name throws. Each file is taken
            /// from readFolder when it is there and from warFolder otherwise, and a file in neither
            /// folder throws.
            /// </summary>
            public LevelObjectData(string readFolder, string warFolder, CommonPropertyData<CommonPropertyInfo> propData)
            {
                Constr_Init();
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

                    // SLK files go to the subclass reader. TXT files are read here and only update
                    // objects that already exist.
                    if (files[i][files[i].Length - 1] == 'k')
                    {
                        Constr_ReadSlk(read, files[i], propData);
                    }
                    else
                    {
                        TxtReader.TxtFile txtFile = TxtReader.ReadTxt(read + files[i], SlkEncoding);

                        for (int iValues = 0; iValues < txtFile.Count; iValues++)
                        {
                            TxtReader.TxtBlock block = txtFile[iValues];
                            if (block.ID.Length == 4)
                            {
                                CommonLevelObject obj = FindObjectByID(block.ID);
                                if (obj != null)
                                {
                                    for (int iProps = 0; iProps < block.CountProperties; iProps++)
                                    {
                                        TxtReader.TxtProperty prop = block[iProps];
                                        foreach (var indexProp in prop)
                                        {
                                            // The property is looked up first by the entry's full
                                            // name and then by the property's base name, both in
                                            // uppercase.
                                            int index = propData.GetPropIndexByName(indexProp.FullName.ToUpper());
                                            int appendType = 0;
                                            if (index == -1)
                                            {
                                                index = propData.GetPropIndexByName(prop.Name.ToUpper());
                                                if (index == -1)
                                                    continue;
                                            }
                                            CommonPropertyInfo propInfo = propData[index];
                                            // For append-index level properties, the level is the
                                            // entry's index plus one, so index 0 feeds level 1. An
                                            // entry whose level is above MaxLevel is skipped, and
                                            // a missing level is created.
                                            if (propInfo.IsLevelProp && propInfo.AppendIndex)
                                            {
                                                appendType = indexProp.Index + 1;
                                                if (appendType > propInfo.MaxLevel)
                                                    continue;
                                                if (!obj[index].HaveLevel(appendType))
                                                    obj[index].Add(new LevelPropertyLevel(appendType, propData[index]));
                                            }
                                            // Only Profile properties are written from TXT files.
                                            if (propInfo.InFile == "Profile")
                                            {
                                                LevelPropertyLevel propLevel = null;
                                                int count;
                                                int level;
                                                // AllValueParameter properties receive every value,
                                                // joined by commas, in slot 0 of the append level;
                                                // that level is 0 when the property has no append
                                                // index.
                                                if (propInfo.AllValueParameter)
                                                {
                                                    string buff = indexProp[0];
                                                    for (int i1 = 1; i1 < indexProp.CountParameters; i1++)
                                                        buff += "," + indexProp[i1];
                                                    propLevel = obj[index][appendType];
                                                    propLevel[0] = GetValueOnType(propInfo.Type, buff);
                                                }
                                                else
                                                {
                                                    // Non-level properties spread the values over the
                                                    // slots of level 0, up to the smaller count. Level
                                                    // properties put value i into slot 0 of level i + 1
                                                    // and create levels as needed.
                                                    if (!propInfo.IsLevelProp)
                                                    {
                                                        propLevel = obj[index][0];
                                                        if (propInfo.CountParameters > indexProp.CountParameters)
                                                            count = indexProp.CountParameters;
                                                        else
                                                            count = propInfo.CountParameters;
                                                    }
                                                    else
                                                        count = indexProp.CountParameters;


                                                    for (int iParam = 0; iParam < count; iParam++)
                                                    {
                                                        if (propInfo.IsLevelProp)
                                                        {
                                                            if (!obj[index].HaveLevel(iParam + 1))
                                                            {
                                                                obj[index].Add(new LevelPropertyLevel(iParam + 1, propData[index]));
                                                            }
                                                            propLevel = obj[index][iParam + 1];
                                                            level = 0;
                                                        }
                                                        else
                                                            level = iParam;
                                                        // установка данных в зависимости от типа
                                                        propLevel[level] = GetValueOnType(propInfo.Type, indexProp[iParam]);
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
            }
            /// <summary>
            /// Appends the object and indexes it by ID; a repeated ID throws from
            /// SortedDictionary.Add.
            /// </summary>
            public void Add(CommonLevelObject obj)
            {
                _objects.Add(obj);
                objFindByID.Add(obj.ID, obj);
            }
            public CommonLevelObject FindObjectByID(string ID)
            {
                if (objFindByID.ContainsKey(ID))
                    return objFindByID[ID];
                else
                    return null;
            }
            /// <summary>
            /// Fills the empty slots of every existing level with the empty value of its type,
            /// taking type and slot count from the catalog entry at the same index.
            /// </summary>
            public void SetDefaultValue(CommonPropertyData<CommonPropertyInfo> propData)
            {
                if (IsSetDefaultValue)
                    return;
                int countProp = propData.Count;
                for (int i = 0; i < _objects.Count; i++)
                {
                    CommonLevelObject obj = _objects[i];
                    for (int iProps = 0; iProps < countProp; iProps++)
                    {
                        LevelProperty prop = obj[iProps];
                        foreach(var kv in prop.propertyLevels)
                        {
                            LevelPropertyLevel propLevel = kv.Value;
                            for (int iPar = 0; iPar < propData[iProps].CountParameters; iPar++)
                                if (propLevel[iPar] == null)
                                {
                                    switch (propData[iProps].Type)
                                    {
                                        case ValueType.Bool:
                                            propLevel[iPar] = false;
                                            break;
                                        case ValueType.Int:
                                            propLevel[iPar] = 0;
                                            break;
                                        case ValueType.String:
                                            propLevel[iPar] = "";
                                            break;
                                        case ValueType.Real:
                                        case ValueType.Unreal:
                                            propLevel[iPar] = 0.0;
                                            break;
                                        case ValueType.List:
                                            propLevel[iPar] = "";
                                            break;
                                    }
                                }
                        }
                    }
                }
                IsSetDefaultValue = true;
            }
            /// <summary>
            /// Same two-table layout as the ability reader. Each record holds a parameter ID, a
            /// type tag, a level, four bytes that are stepped over, the value, and four trailing
            /// bytes. Non-level properties accept only level 0, and level properties only levels 1
            /// to MaxLevel; records outside these rules, unknown IDs and repeated ID-and-level
            /// pairs are read through. The second table always creates its object and copies the
            /// parent's values when the parent is known.
            /// </summary>
            public void ReadWE(string folder, CommonPropertyData<CommonPropertyInfo> propData, WarFiles.LocaleStrings locStrings)
            {
                if (!File.Exists(folder + WE_file))
                    return;
                byte[] objFileByte = File.ReadAllBytes(folder + WE_file);

                // Position 4 steps over the file header.
                int pos = 4;
                bool isFirstStep = true;
                while (true)
                {
                    int count = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                    for (int iValues = 0; iValues < count; iValues++)
                    {
                        string parentID;
                        CommonLevelObject obj = null;
                        bool add;
                        List<string> addedIDs = new List<string>();
                        if (isFirstStep)
                        {
                            parentID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            obj = FindObjectByID(parentID);
                            pos += 4;
                        }
                        else
                        {
                            string parent = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            CommonLevelObject objParent = FindObjectByID(parent);
                            parentID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            // создать новый объект
                            obj = new CommonLevelObject(parentID, propData);
                            if (objParent != null)
                                obj.CopyProperties(objParent);
                            Add(obj);
                        }

                        add = obj != null;
                        int countProp = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                        for (int iProps = 0; iProps < countProp; iProps++)
                        {
                            string propID = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos);
                            int propParamIndex = 0;
                            int propIndex = propData.GetPropIndexByParamID(propID, ref propParamIndex);
                            CommonPropertyInfo prop = null;
                            byte valType = objFileByte[pos];
                            pos += 4;
                            int level = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                            // These four bytes hold the Data field that abilities use; level
                            // objects step over them.
                            pos += 4;
                            // The duplicate key is the parameter ID followed by the level.
                            bool doNotRead = propIndex == -1 || addedIDs.Contains(propID + level.ToString());
                            if (!doNotRead)
                            {
                                prop = propData[propIndex];
                                if (!prop.IsLevelProp)
                                    doNotRead = level != 0;
                                else
                                    doNotRead = level > prop.MaxLevel || level < 1;
                            }
                            if (doNotRead) // игнорирование чтения
                            {
                                if (valType == 3)
                                {
                                    Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                    pos += 4;
                                }
                                else
                                    pos += 8;
                            }
                            else
                            {
                                ValueType propType = prop.Type;
                                object value = null;
                                if (valType == 3) // вставка значения в случае строки в таблице
                                    if (propType != ValueType.String && propType != ValueType.List)
                                    {
                                        string text = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                        byte[] toBytes = SlkEncoding.GetBytes(text);
                                        byte[] fullBytes;
                                        if (toBytes.Length < 4)
                                        {
                                            fullBytes = new byte[4];
                                            Functions.InsertBytes(ref fullBytes, 0, toBytes);
                                        }
                                        else
                                            fullBytes = toBytes;
                                        int bytesPos = 0;
                                        switch (propType)
                                        {
                                            case ValueType.Bool:
                                                value = Functions.ConvertWEValue.ToBool(ref fullBytes, ref bytesPos);
                                                break;
                                            case ValueType.Int:
                                                value = Functions.ConvertWEValue.ToInt(ref fullBytes, ref bytesPos);
                                                break;
                                            case ValueType.Real:
                                            case ValueType.Unreal:
                                                value = Functions.ConvertWEValue.ToReal(ref fullBytes, ref bytesPos);
                                                break;
                                        }
                                        pos += 4;
                                    }
                                    else
                                        switch (propType)
                                        {
                                            case ValueType.Bool:
                                                value = Functions.ConvertWEValue.ToBool(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.Int:
                                                value = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.String:
                                                value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                                break;
                                            case ValueType.Real:
                                            case ValueType.Unreal:
                                                value = Functions.ConvertWEValue.ToReal(ref objFileByte, ref pos);
                                                break;
                                            case ValueType.List:
                                                value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, true);
                                                break;
                                        }
                                else
                                    switch (propType)
                                    {
                                        case ValueType.Bool:
                                            value = Functions.ConvertWEValue.ToBool(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.Int:
                                            value = Functions.ConvertWEValue.ToInt(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.String:
                                            value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, false);
                                            break;
                                        case ValueType.Real:
                                        case ValueType.Unreal:
                                            value = Functions.ConvertWEValue.ToReal(ref objFileByte, ref pos);
                                            break;
                                        case ValueType.List:
                                            value = Functions.ConvertWEValue.ToString(ref objFileByte, ref pos, true);
                                            break;
                                    }
                                // Four trailing bytes follow every value.
                                pos += 4;
                                if (add) // вставка значения
                                {
                                    if (propType == ValueType.List || propType == ValueType.String)
                                    {
                                        prop = propData[propIndex];
                                        if (prop.CanLocaleString)
                                            value = locStrings.GetStringFromWE((string)value);
                                    }
                                    // Creates the level when it is missing, then stores the value
                                    // in the slot the parameter ID maps to.
                                    if (!obj[propIndex].HaveLevel(level))
                                        obj[propIndex].Add(new LevelPropertyLevel(level, prop));
                                    obj[propIndex][level][propParamIndex] = value;
                                    addedIDs.Add(propID + level.ToString());
                                }
                            }
                        }
                    }
                    // The loop ends after the second table.
                    if (isFirstStep)
                        isFirstStep = false;
                    else
                        break;
                }

                IsSetDefaultValue = false;
            }
            /// <summary>
            /// Writes the map file of level objects as differences from warData. An object also
            /// present in warData goes into the first table when any compared property differs. Any
            /// other object goes into the second table, with the most similar warData object as
            /// parent, unless some warData object matches it completely, in which case it is left
            /// out.
            /// </summary>
            public void Recover(LevelObjectData warData, WarFiles.LocaleStrings locStrings, string folder)
            {
                if (!IsSetDefaultValue)
                    throw new Exception("У восстанавливаемых объектов не был вызван метод SetDefaultValue.");
                if (!warData.IsSetDefaultValue)
                    throw new Exception("У объектов, на основе которых восстанавливать, не был вызван метод SetDefaultValue.");
                CommonLevelObject[] objParents = new CommonLevelObject[Count];
                bool[] addID = new bool[Count];
                int countNotChange = 0;
                int countAdded = 0;
                for (int i = 0; i < Count; i++)
                {
                    CommonLevelObject o = this[i];
                    CommonLevelObject parentObj = warData.FindObjectByID(o.ID);
                    if (parentObj != null)
                    {
                        if (this[i].GetEqualPoints(parentObj) != -1)
                        {
                            objParents[i] = parentObj;
                            addID[i] = true;
                            countNotChange++;
                        }
                    }
                    else
                    {
                        // maxSame starts below every possible score, so the first warData object
                        // becomes the candidate, and each higher score replaces it: scores 5, 12
                        // and 9 pick the second object.
                        int maxSame = -2;
                        int sameLevel;
                        for (int j = 0; j < warData.Count; j++)
                        {
                            sameLevel = this[i].GetEqualPoints(warData[j]);
                            // A complete match drops the parent and takes one off countAdded,
                            // which cancels the increment below, so the object is neither counted
                            // nor written.
                            if (sameLevel == -1)
                            {
                                parentObj = null;
                                countAdded--;
                                break;
                            }
                            if (sameLevel > maxSame)
                            {
                                parentObj = warData[j];
                                maxSame = sameLevel;
                            }
                        }
                        objParents[i] = parentObj;
                        addID[i] = false;
                        countAdded++;
                    }
                }
                // если перезапись невозможна, просто выйти
                if (countNotChange == 0 && countAdded == 0)
                    return;
                // вывод данных
                byte[] toData = new byte[4] { 2, 0, 0, 0 };
                // File.Create replaces any existing file. The layout is the four header bytes, the
                // count and records of changed objects, then the count and records of new objects.
                FileStream fileWrite = File.Create(folder + WE_file);
                fileWrite.Write(toData, 0, 4);
                fileWrite.Write(Functions.ValueToWE(countNotChange), 0, 4);
                for (int i = 0; i < Count; i++)
                    if (objParents[i] != null && addID[i])
                    {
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

        /// <summary>
        /// Object of a kind without levels: one property per catalog entry at the same index, each
        /// holding a written value and a comparison value per parameter slot.
        /// </summary>
        internal abstract class SimpleCommonObject<T, T2> where T : CommonProperty<T2> where T2 : CommonPropertyInfo, new()
        {
            public string ID;
            protected List<T> objProperties = new List<T>();
            public int CountCompareProperty { get; private set; }
            public SimpleCommonObject(string ID, CommonPropertyData<T2> propData)
            {
                this.ID = ID;
                int propCount = propData.Count;

                for (int i = 0; i < propCount; i++)
                {
                    // NewObjProp is a virtual call from the constructor; the subclass override
                    // creates the concrete property type.
                    objProperties.Add(NewObjProp(propData[i]));
                }
                CountCompareProperty = propData.CountCompareProperty;
            }
            protected abstract T NewObjProp(T2 propInfo);
            public T this[int index]
            {
                get
                {
                    return objProperties[index];
                }
            }
            /// <summary>
            /// Counts the compared properties that are equal under CommonProperty ==. Returns -1
            /// when all of them match, and otherwise the number of matches.
            /// </summary>
            public int GetEqualPoints(SimpleCommonObject<T, T2> obj2)
            {
                int countSame = 0;
                for (int i = 0; i < objProperties.Count; i++)
                {
                    if (objProperties[i].propInfo.Compare && objProperties[i] == obj2.objProperties[i])
                        countSame++;
                }
                if (countSame == CountCompareProperty)
                    return -1;
                else
                    return countSame;
            }
            /// <summary>
            /// Same record header as the level variant. The property records carry no level or Data
            /// field, and properties with Write false are skipped.
            /// </summary>
            public byte[] ToWE(SimpleCommonObject<T, T2> objBase, WarFiles.LocaleStrings locStrings)
            {
                int countNotSame = 0;
                int sizeElem = 128;
                byte[] convWE = new byte[sizeElem];

                if (ID == objBase.ID)
                    Functions.InsertBytes(ref convWE, 0, SlkEncoding.GetBytes(ID));
                else
                {
                    Functions.InsertBytes(ref convWE, 0, SlkEncoding.GetBytes(objBase.ID));
                    Functions.InsertBytes(ref convWE, 4, SlkEncoding.GetBytes(ID));
                }

                int dataIndex = 12;
                for (int i = 0; i < objProperties.Count; i++)
                {
                    if (objProperties[i].propInfo.Write)
                    {
                        T prop = objProperties[i];
                        byte[] convProp = prop.ToWE(objBase[i], ref countNotSame, locStrings);
                        if (convProp != null)
                        {
                            if (dataIndex + convProp.Length > sizeElem)
                            {
                                do
                                {
                                    sizeElem += 128;
                                }
                                while (dataIndex + convProp.Length > sizeElem);
                                Array.Resize<byte>(ref convWE, sizeElem);
                            }
                            Functions.InsertBytes(ref convWE, dataIndex, convProp);
                            dataIndex += convProp.Length;
                        }
                    }
                }

                Functions.InsertBytes(ref convWE, 8, Functions.ValueToWE(countNotSame));

                Array.Resize<byte>(ref convWE, dataIndex);

                return convWE;
            }

            /// <summary>
            /// Copies both value forms of every slot from the parent property at the same index.
            /// </summary>
            public void CopyProperties(SimpleCommonObject<T, T2> parentObj)
            {
                for(int i = 0; i < objProperties.Count; i++)
                    for (int j = 0; j < objProperties[i].propInfo.CountParameters; j++)
                    {
                        objProperties[i].parametersWrite[j] = parentObj[i].parametersWrite[j];
                        objProperties[i].parametersEqual[j] = parentObj[i].parametersEqual[j];
                    }
            }
        }

        /// <summary>
        /// Value holder for one property without levels. parametersWrite keeps each value as it was
        /// given, for output, and parametersEqual keeps the form used for comparison.
        /// </summary>
        internal abstract class CommonProperty<T> where T : CommonPropertyInfo
        {
            /// <summary>
            /// Catalog entry this property belongs to; its CountParameters sizes both arrays.
            /// </summary>
            public T propInfo;
            protected internal object[] parametersWrite;
            protected internal object[] parametersEqual;

            public CommonProperty(T propInfo)
            {
                this.propInfo = propInfo;

                parametersWrite = new object[propInfo.CountParameters];
                parametersEqual = new object[propInfo.CountParameters];
            }
            public object this[int index]
            {
                get
                {
                    return parametersEqual[index];
                }
                // For String and List properties not marked CaseSensetive, the comparison form is
                // uppercased: "Abc" and "ABC" then compare equal, while the written form keeps
                // "Abc". Such a value must be a non-null string.
                set
                {
                    parametersWrite[index] = value;
                    if (propInfo.Type == ValueType.String || propInfo.Type == ValueType.List)
                        if(!propInfo.CaseSensetive)
                        {
                            parametersEqual[index] = ((string)value).ToUpper();
                            return;
                        }
                    parametersEqual[index] = value;
                }
            }
            /// <summary>
            /// Compares the comparison forms slot by slot with Equals, so boxed values must match
            /// in both type and value. There is no null check: both operands and every slot of
            /// prop1 must be non-null, which SetDefaultValue provides for the slots it fills.
            /// </summary>
            public static bool operator ==(CommonProperty<T> prop1, CommonProperty<T> prop2)
            {
                for (int i = 0; i < prop1.propInfo.CountParameters; i++)
                    if (!prop1[i].Equals(prop2[i]))
                        return false;
                return true;
            }
            /// <summary>
            /// Logical opposite of ==, with the same null requirements.
            /// </summary>
            public static bool operator !=(CommonProperty<T> prop1, CommonProperty<T> prop2)
            {
                for (int i = 0; i < prop1.propInfo.CountParameters; i++)
                    if (!prop1[i].Equals(prop2[i]))
                        return true;
                return false;
            }
            /// <summary>
            /// Emits one record per slot whose comparison form differs from the base, adds their
            /// number to paramCount, and returns null when nothing differs. A numeric or bool
            /// record takes 16 bytes, with the parameter ID at 0, the type at 4 and the value at 8.
            /// A string record holds the parameter ID, the tag bytes 3,0,0,0, and then either the
            /// text or a locale reference.
            /// </summary>
            public byte[] ToWE(CommonProperty<T> propBase, ref int paramCount, WarFiles.LocaleStrings locStrings)
            {
                byte[] propBytes;
                bool[] hasDif = new bool[this.propInfo.CountParameters];
                int headLength = 0;
                int allLength = 0;
                for (int i = 0; i < this.propInfo.CountParameters; i++)
                    if (!(this[i].Equals(propBase[i])))
                    {
                        hasDif[i] = true;
                        headLength++;
                    }
                if (headLength == 0)
                    return null;
                if (this.propInfo.Type == ValueType.String || this.propInfo.Type == ValueType.List)
                {
                    string[] strParameters = new string[propInfo.CountParameters];
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        strParameters[i] = (string)parametersWrite[i];

                    // For localizable properties, every slot, changed or not, is looked up in
                    // locStrings and added there when it is absent, so the locale table can grow
                    // even for values that did not change.
                    int[] localeIndexex = new int[propInfo.CountParameters];

                    for (int i = 0; i < propInfo.CountParameters; i++)
                        if (propInfo.CanLocaleString)
                        {
                            if (locStrings.HaveStringValue(strParameters[i]))
                                localeIndexex[i] = locStrings.GetIndexByString(strParameters[i]);
                            else
                                localeIndexex[i] = locStrings.AddInFree(strParameters[i]);
                        }
                        else
                            localeIndexex[i] = -1;

                    // Buffer size: each changed string needs its length plus one, each locale
                    // reference needs 9 plus the digits of its index, and every record adds 12
                    // fixed bytes, so "abc" needs 3 + 1 + 12 = 16.
                    int countLength = 0;
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        if (hasDif[i])
                            if (localeIndexex[i] != -1)
                                countLength += 9 + localeIndexex[i].ToString().Length;
                            else
                                countLength += strParameters[i].Length + 1;
                    countLength += headLength * 12;
                    byte[] split = new byte[4] { 3, 0, 0, 0 };
                    propBytes = new byte[countLength];
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        if (hasDif[i])
                        {
                            // The parameter ID, encoded with SlkEncoding, goes at the start of the
                            // record.
                            Functions.InsertBytes(ref propBytes, allLength, SlkEncoding.GetBytes(this.propInfo[i].ID));
                            Functions.InsertBytes(ref propBytes, allLength + 4, split);
                            if (localeIndexex[i] != -1)
                            {
                                // The write position advances by the locale reference's own
                                // length, so that length must agree with the size estimate above.
                                byte[] localeStr = WarFiles.LocaleStrings.MakeStringForWE(localeIndexex[i]);
                                Functions.InsertBytes(ref propBytes, allLength + 8, localeStr);
                                allLength += localeStr.Length + 12;
                            }
                            else
                            {
                                // Plain text is written through ValueToWE; the advance of length +
                                // 13 covers the 12 fixed bytes and one byte after the text.
                                Functions.InsertBytes(ref propBytes, allLength + 8, Functions.ValueToWE(strParameters[i]));
                                allLength += strParameters[i].Length + 13;
                            }
                        }
                }
                else
                {
                    // Sixteen bytes for each changed slot that is not a string.
                    int countLength = headLength * 16;
                    propBytes = new byte[countLength];
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        if (hasDif[i])
                        {
                            Functions.InsertBytes(ref propBytes, allLength, SlkEncoding.GetBytes(this.propInfo[i].ID));
                            Functions.InsertBytes(ref propBytes, allLength + 4, Functions.ValueTypeToWE(this.propInfo.Type));
                            switch (propInfo.Type)
                            {
                                case ValueType.Bool:
                                    Functions.InsertBytes(ref propBytes, allLength + 8, Functions.ValueToWE((bool)this.parametersWrite[i]));
                                    break;
                                case ValueType.Int:
                                    Functions.InsertBytes(ref propBytes, allLength + 8, Functions.ValueToWE((int)this.parametersWrite[i]));
                                    break;
                                case ValueType.Real:
                                case ValueType.Unreal:
                                    Functions.InsertBytes(ref propBytes, allLength + 8, Functions.ValueToWE((double)this.parametersWrite[i]));
                                    break;
                            }
                            allLength += 16;
                        }
                }
                // paramCount collects the records of all properties; the object record writes the
                // total at byte 8.
                paramCount += headLength;
                return propBytes;
            }
        }

        // объект который может иметь уровень
        internal class LevelProperty
        {
            public CommonPropertyInfo propInfo;
            // может быть список уровней
            protected internal SortedList<int, LevelPropertyLevel> propertyLevels = new SortedList<int, LevelPropertyLevel>();
            /// <summary>
            /// Levels are kept in a SortedList keyed by level number, so iteration and output run
            /// in ascending level order. CountLevels follows the number of Add calls.
            /// </summary>
            public int CountLevels { get; private set; }
            public LevelProperty(CommonPropertyInfo propInfo)
            {
                this.propInfo = propInfo;
            }
            public LevelPropertyLevel this[int level]
            {
                get
                {
                    return propertyLevels[level];
                }
            }
            /// <summary>
            /// Equal when both have the same number of levels and every level of prop1 exists in
            /// prop2 with equal slots under LevelPropertyLevel ==.
            /// </summary>
            public static bool operator ==(LevelProperty prop1, LevelProperty prop2)
            {
                if (prop1.CountLevels != prop2.CountLevels)
                    return false;
                foreach (KeyValuePair<int, LevelPropertyLevel> kv in prop1.propertyLevels)
                {
                    LevelPropertyLevel propLevel = kv.Value;
                    if (!prop2.HaveLevel(propLevel.Level))
                        return false;
                    if (propLevel != prop2[propLevel.Level])
                        return false;
                }
                return true;
            }
            public static bool operator !=(LevelProperty prop1, LevelProperty prop2)
            {
                if (prop1.CountLevels != prop2.CountLevels)
                    return true;
                foreach (KeyValuePair<int, LevelPropertyLevel> kv in prop1.propertyLevels)
                {
                    LevelPropertyLevel propLevel = kv.Value;
                    if (!prop2.HaveLevel(propLevel.Level))
                        return true;
                    if (propLevel != prop2[propLevel.Level])
                        return true;
                }
                return false;
            }
            /// <summary>
            /// Throws when the level already exists, from SortedList.Add.
            /// </summary>
            public void Add(LevelPropertyLevel propLevel)
            {
                propertyLevels.Add(propLevel.Level, propLevel);
                CountLevels++;
            }
            public bool HaveLevel(int level)
            {
                return propertyLevels.ContainsKey(level);
            }

            /// <summary>
            /// Concatenates the records of every level. A level the base lacks is written in full,
            /// a level the base also has writes only its differing slots, and levels that only the
            /// base has produce nothing. The result is always an array, which may be empty.
            /// </summary>
            public byte[] ToWE(LevelProperty propBase, ref int paramCount, WarFiles.LocaleStrings locStrings)
            {
                int sizeElem = 128;
                byte[] convWE = new byte[sizeElem];
                byte[] tempData;
                int dataIndex = 0;
                // перечислить все уровни способности и вызвать метод на LevelPropertyLevel
                LevelPropertyLevel propLevel;
                foreach(KeyValuePair<int, LevelPropertyLevel> kv in propertyLevels)
                {
                    propLevel = kv.Value;
                    if (!propBase.HaveLevel(propLevel.Level))
                        tempData = propLevel.ToWE(null, false, ref paramCount, locStrings);
                    else
                        tempData = propLevel.ToWE(propBase[propLevel.Level], true, ref paramCount, locStrings);
                    if (tempData != null)
                    {
                        if (dataIndex + tempData.Length > sizeElem)
                        {
                            do
                            {
                                sizeElem += 128;
                            }
                            while (dataIndex + tempData.Length > sizeElem);
                            Array.Resize<byte>(ref convWE, sizeElem);
                        }
                        Functions.InsertBytes(ref convWE, dataIndex, tempData);
                        dataIndex += tempData.Length;
                    }
                }
                // Cuts the buffer down to the bytes actually used.
                Array.Resize<byte>(ref convWE, dataIndex);
                return convWE;
            }
            /// <summary>
            /// Creates each parent level that is missing here and copies its values; CopyProperties
            /// relies on this.
            /// </summary>
            public void Copy(LevelProperty parentProp)
            {
                foreach(KeyValuePair<int, LevelPropertyLevel> kv in parentProp.propertyLevels)
                {
                    LevelPropertyLevel parentLevel = kv.Value;
                    LevelPropertyLevel currLevel;
                    if(!HaveLevel(parentLevel.Level))
                    {
                        currLevel = new LevelPropertyLevel(parentLevel.Level, parentLevel.propInfo);
                        Add(currLevel); 
                    }
                    else
                        currLevel = this[parentLevel.Level];
                    currLevel.Copy(parentLevel);
                }
            }
        }

        /// <summary>
        /// Values of one level, kept in the same two forms, written and comparison, as in
        /// CommonProperty.
        /// </summary>
        internal class LevelPropertyLevel
        {
            public CommonPropertyInfo propInfo;
            /// <summary>
            /// Level number: 0 for non-level properties, 1 or more for level properties.
            /// </summary>
            public int Level { get; private set; }
            protected internal object[] parametersWrite;
            protected internal object[] parametersEqual;
            public LevelPropertyLevel(int level, CommonPropertyInfo propInfo)
            {
                this.propInfo = propInfo;
                this.Level = level;
                parametersWrite = new object[propInfo.CountParameters];
                parametersEqual = new object[propInfo.CountParameters];
            }
            public object this[int index]
            {
                get
                {
                    return parametersEqual[index];
                }
                set
                {
                    parametersWrite[index] = value;
                    if (propInfo.Type == ValueType.String || propInfo.Type == ValueType.List)
                        if (!propInfo.CaseSensetive)
                        {
                            parametersEqual[index] = ((string)value).ToUpper();
                            return;
                        }
                    parametersEqual[index] = value;
                }
            }
            
            public static bool operator ==(LevelPropertyLevel prop1, LevelPropertyLevel prop2)
            {
                for (int i = 0; i < prop1.propInfo.CountParameters; i++)
                    if (!prop1[i].Equals(prop2[i]))
                        return false;
                return true;
            }
            public static bool operator !=(LevelPropertyLevel prop1, LevelPropertyLevel prop2)
            {
                for (int i = 0; i < prop1.propInfo.CountParameters; i++)
                    if (!prop1[i].Equals(prop2[i]))
                        return true;
                return false;
            }
            /// <summary>
            /// Works like CommonProperty.ToWE, with the level and Data added after the tag. A
            /// numeric record takes 24 bytes: ID at 0, type at 4, level at 8, Data at 12, value at
            /// 16. A string record takes 20 fixed bytes plus the text and one byte, so "abc" at
            /// level 2 takes 24 bytes. Without a base, every slot is written.
            /// </summary>
            public byte[] ToWE(LevelPropertyLevel propLevelBase, bool haveBase, ref int paramCount, WarFiles.LocaleStrings locStrings)
            {
                byte[] propBytes;
                bool[] hasDif = new bool[propInfo.CountParameters];
                int headLength = 0;
                int allLength = 0;
                if (haveBase)
                {
                    for (int i = 0; i < this.propInfo.CountParameters; i++)
                        if (!(this[i].Equals(propLevelBase[i])))
                        {
                            hasDif[i] = true;
                            headLength++;
                        }
                }
                else
                {
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        hasDif[i] = true;
                    headLength += propInfo.CountParameters;
                }

                // No slot differs from the base level.
                if (headLength == 0)
                    return null;
                if (this.propInfo.Type == ValueType.String || this.propInfo.Type == ValueType.List)
                {
                    string[] strParameters = new string[propInfo.CountParameters];
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        strParameters[i] = (string)parametersWrite[i];

                    int[] localeIndexex = new int[propInfo.CountParameters];

                    for (int i = 0; i < propInfo.CountParameters; i++)
                        if (propInfo.CanLocaleString)
                        {
                            if (locStrings.HaveStringValue(strParameters[i]))
                                localeIndexex[i] = locStrings.GetIndexByString(strParameters[i]);
                            else
                                localeIndexex[i] = locStrings.AddInFree(strParameters[i]);
                        }
                        else
                            localeIndexex[i] = -1;

                    int countLength = 0;
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        if (hasDif[i])
                            if (localeIndexex[i] != -1)
                                countLength += 9 + localeIndexex[i].ToString().Length;
                            else
                                countLength += strParameters[i].Length + 1;
                    // Twenty fixed bytes per string record: ID, tag, level, Data, and four more
                    // bytes.
                    countLength += headLength * 20;
                    byte[] split = new byte[4] { 3, 0, 0, 0 };
                    propBytes = new byte[countLength];
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        if (hasDif[i])
                        {
                            Functions.InsertBytes(ref propBytes, allLength, SlkEncoding.GetBytes(propInfo[i].ID));
                            Functions.InsertBytes(ref propBytes, allLength + 4, split);
                            Functions.InsertBytes(ref propBytes, allLength + 8, Functions.ValueToWE(Level));
                            Functions.InsertBytes(ref propBytes, allLength + 12, Functions.ValueToWE(propInfo[i].Data));
                            if (localeIndexex[i] != -1)
                            {
                                byte[] localeStr = WarFiles.LocaleStrings.MakeStringForWE(localeIndexex[i]);
                                Functions.InsertBytes(ref propBytes, allLength + 16, localeStr);
                                allLength += localeStr.Length + 20;
                            }
                            else
                            {
                                Functions.InsertBytes(ref propBytes, allLength + 16, Functions.ValueToWE(strParameters[i]));
                                allLength += strParameters[i].Length + 21;
                            }
                        }
                }
                else
                {
                    int countLength = headLength * 24;
                    propBytes = new byte[countLength];
                    for (int i = 0; i < propInfo.CountParameters; i++)
                        if (hasDif[i])
                        {
                            Functions.InsertBytes(ref propBytes, allLength, SlkEncoding.GetBytes(propInfo[i].ID));
                            Functions.InsertBytes(ref propBytes, allLength + 4, Functions.ValueTypeToWE(propInfo.Type));
                            Functions.InsertBytes(ref propBytes, allLength + 8, Functions.ValueToWE(Level));
                            Functions.InsertBytes(ref propBytes, allLength + 12, Functions.ValueToWE(propInfo[i].Data));
                            switch (propInfo.Type)
                            {
                                case ValueType.Bool:
                                    Functions.InsertBytes(ref propBytes, allLength + 16, Functions.ValueToWE((bool)parametersWrite[i]));
                                    break;
                                case ValueType.Int:
                                    Functions.InsertBytes(ref propBytes, allLength + 16, Functions.ValueToWE((int)parametersWrite[i]));
                                    break;
                                case ValueType.Real:
                                case ValueType.Unreal:
                                    Functions.InsertBytes(ref propBytes, allLength + 16, Functions.ValueToWE((double)parametersWrite[i]));
                                    break;
                            }
                            allLength += 24;
                        }
                }
                paramCount += headLength;
                return propBytes;
            }
            /// <summary>
            /// Copies both value forms of each slot from the parent level.
            /// </summary>
            public void Copy(LevelPropertyLevel parentLevel)
            {
                for (int i = 0; i < propInfo.CountParameters; i++)
                {
                    parametersWrite[i] = parentLevel.parametersWrite[i];
                    parametersEqual[i] = parentLevel.parametersEqual[i];
                }
            }
        }

        /// <summary>
        /// One parameter slot of a property: the parameter ID used in metadata and map files, and
        /// Data, which only the ability catalog sets and which level records write at byte 12.
        /// </summary>
        internal class CommonPropertyInfoParameter
        {
            public string ID { get; set; }
            public int Data { get; set; }
        }
    }
}
