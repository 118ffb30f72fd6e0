using System;
using System.Collections.Generic;

namespace w3map_Restorer
{
    /// <summary>
    /// Each kind is stored as one byte with a fixed number from 0 to 5, so reordering or inserting
    /// members leaves existing numbers unchanged.
    /// </summary>
    internal enum ValueType : byte
    {
        ///<summary>
        ///bool
        ///</summary>
        Bool = 0,
        ///<summary>
        ///intValue
        ///</summary>
        Int = 1,
        ///<summary>
        ///string
        ///</summary>
        String = 2,
        ///<summary>
        /// realValue
        ///</summary>
        Real = 3,
        ///<summary>
        ///unreal
        ///</summary>
        Unreal = 4,
        ///<summary>
        ///list
        ///</summary>
        List = 5
    }
}
