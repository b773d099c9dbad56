/*
 * Holds a start and an end character index as plain properties. Nothing checks their order, sign
 * or range, and both default to zero.
 */
namespace MT_Normalizer
{
    /// <summary>
    /// Defines the text position class.
    /// </summary>
    public class TextPosition
    {
        private int _startCharacterIndex;
        private int _endCharacterIndex;

        public int startCharacterIndex { get => _startCharacterIndex; set => _startCharacterIndex = value; }
        public int endCharacterIndex { get => _endCharacterIndex; set => _endCharacterIndex = value; }
    }
}
