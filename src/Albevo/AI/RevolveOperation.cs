/*
 * Two value types describe one rotation move. RevolveInfo holds the pivot as a one-bit layout, the
 * style, the resulting layout and an optional score. It converts to RevolveOperation, which holds
 * the pivot's row and column and the style.
 */
namespace Albevo.AI
{
    public struct RevolveOperation
    {
        public int row;
        public int col;
        public RevolveStyle rs;
        public RevolveOperation(int r, int c, RevolveStyle style)
        {
            row = r;
            col = c;
            rs = style;
        }

        public override string ToString()
        {
            // Only the style name's first letter is printed, e.g. (2,3,C) for a clockwise move at
            // row 2, column 3.
            return string.Format("({0},{1},{2})", row, col, rs.ToString()[0]);
        }
    }

    public struct RevolveInfo
    {
        public RevolveStyle revolveStyle;
        public int layoutValue;
        public OneLayout revolvePos;
        public OneLayout resultLayout;
        public RevolveInfo(RevolveStyle p_revolveStyle, OneLayout p_revolvePos, OneLayout p_resultLayout, bool calculateValue = false)
        {
            revolveStyle = p_revolveStyle;
            revolvePos = p_revolvePos;
            resultLayout = p_resultLayout;

            //不计算值的，可能是用于画图的
            if (calculateValue)
            {
                layoutValue = ValueGetter.GetValue(p_resultLayout, ValueGetter.CurTargetLayout);
            }
            else
            {
                layoutValue = int.MaxValue;
            }
        }

        public RevolveOperation ToRevolveOperation()
        {
            int bitIndex = OneLayoutFunction.Get1Index(revolvePos);
            // The bit index splits by ColumnLenght; with 7 columns, bit 17 gives row 2, column 3.
            return new RevolveOperation(bitIndex / GlobalVariable.ColumnLenght, bitIndex % GlobalVariable.ColumnLenght
                , revolveStyle);
        }
    }
}
