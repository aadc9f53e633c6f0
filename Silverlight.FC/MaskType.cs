/*
 * Internal enum listing seven mask kinds, from None at zero to Any at six.
 */
using System.Windows.Controls;

namespace Silverlight.FC
{
    enum MaskType
    {
        None = 0,
        Numeric = 1,
        Letter = 2,
        Custom = 3,
        NumericCustom = 4,
        LetterCustom = 5,
        Any = 6
    }
}
