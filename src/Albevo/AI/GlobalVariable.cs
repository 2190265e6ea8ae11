/*
 * Grid width and step limits shared by the bitboard layout code.
 */
namespace Albevo.AI
{
    public class GlobalVariable
    {
        public static int ColumnLenght = 7;

        public static int RowLenght = 7;

        public const int DirMoveLenght = 12;

        public const int MaxTransferStep = 4;
    }
}
