/*
 * A whole-number position on a 2D grid, stored by PersistentData as JSON.
 */
using System;

namespace FenleLio.Data
{
    [Serializable]
    public struct Pos2D
    {
        public int x;
        public int y;
    }
}
