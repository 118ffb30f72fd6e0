using System;

namespace w3map_Restorer {
  static partial class WarFiles {
    /// <summary>
    /// Вся работа с war3map.w3i
    /// </summary>
    internal partial class MapInfo {
      /// <summary>
      /// Часть параметров клана
      /// </summary>
      public struct MapInfoClan {
        /// <summary>
        /// Название клана
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Значение, содержащее параметры клана
        /// </summary>
        public int Mask { get; set; }

        /// <summary>
        /// Флаги клана
        /// </summary>
        public int Flags { get; set; }
      }
    }
  }
}
