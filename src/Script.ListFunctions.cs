/*
 * Makes Script enumerable, so a foreach over a Script yields each parsed ScriptFunction in the
 * order the constructor added it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace w3map_Restorer
{
    static partial class WarFiles
    {
        internal partial class Script : System.Collections.IEnumerable
        {
            public System.Collections.IEnumerator GetEnumerator()
            {
                foreach (ScriptFunction function in cn5ZOFLUTSZH9cn5ZOFLUTSZH5YFlti2uh51yYATbFbYfuhWc8pATbFbYfuhWc81)
                    yield return function;
            }
        }
    }
}
