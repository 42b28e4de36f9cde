/*
 * Integer X/Y coordinate pair, copied by value because it is a struct.
 */
using Newtonsoft.Json;

namespace ZalroZa.Keypad.Models
{
    public struct Point
    {
        public int X;
        public int Y;
    }
}
