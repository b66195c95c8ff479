/*
 * Holds a character range as its first and last 16-bit character codes.
 */
namespace Solnolia.Common.DataTypes.JetViewSystem.ExtendedInputAttribute
{
    public class CharacterRange
    {
        public ushort FirstCharacter { get; set; }

        public ushort LastCharacter { get; set; }
    }



}
