/*
 * Saves and loads board layouts for a Sixangles grid as text of the form rows-columns-cells, with
 * one character per cell. Saving writes a .txt file under Assets/Resources/TestScenes. The loaders
 * read text assets through Resources, either from TestScenes by the name in the text field or from
 * the Scenes directory. The writer and both readers walk the cells in the same row-then-column
 * order, which the format depends on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SaveLayout : MonoBehaviour {

    public static string directory = "Scenes/";
    public Sixangles sa;
    public Text txtName;


    public void saveIntoTextAsset()
    {
        StreamWriter sw;
        FileInfo file = new FileInfo("Assets/Resources/TestScenes/" + txtName.text + ".txt");
        if (!file.Exists)
        {
            sw = file.CreateText();
        }
        else
        {
            // A layout saved again under the same name replaces the old one.
            sw = file.CreateText();
        }

        sw.WriteLine(sixangle_2_string(sa));

        sw.Close();
    }

    public static string sixangle_2_string(Sixangles sa)
    {
        string result = string.Empty;
        result += sa.rowLen + "-" + sa.colLen + "-";
        for (int i = 0; i < sa.rowLen; i++)
        {
            // Each row holds colLen + rowLen / 2 cells; with rowLen 5 and colLen 4 that is 4 + 2 =
            // 6 per row and 30 in all.
            for (int j = 0; j < sa.colLen + sa.rowLen / 2; j++)
            {
                // Only the first character of each colour's name is kept, and
                // ColorList.CharToColor turns it back into a colour.
                result += sa[i][j].color.ToString()[0];
            }
        }
        return result;
    }

    public void loadInGame()
    {
        sa.restart_changeColor(txtName.text);
    }

    public void loadToSixangles()
    {
        print(txtName.text);
        // Resources.Load takes the path without the .txt extension.
        TextAsset ta = Resources.Load("TestScenes/" + txtName.text) as TextAsset;
        if (ta == null)
        {
            Debug.LogError(txtName.text);
            Debug.LogError(ta);
            return;
        }
        string_2_sixangles(sa, ta.text);
    }
    public static void loadToSixangles(Sixangles sa, string path)
    {
        TextAsset ta = Resources.Load(directory + path) as TextAsset;
        if (ta == null)
        {
            return;
        }
        string_2_sixangles(sa, ta.text);
    }

    private static void string_2_sixangles(Sixangles sa, string s)
    {
        string[] parts = s.Split('-');
        // The cell string is the third part after splitting on '-'; the newline added by WriteLine
        // stays at its end, but only the needed number of characters is read.
        string cells = parts[2];
        int rowLen = int.Parse(parts[0]);
        int colLen = int.Parse(parts[1]);
        if (rowLen != sa.rowLen || colLen != sa.colLen)
        {
            // The grid is rebuilt only when its size differs, so a layout of the same size just
            // recolours the existing cells.
            sa.newArrayByRC(rowLen, colLen);
        }
        int position = 0;
        for (int i = 0; i < sa.rowLen; i++)
        {
            for (int j = 0; j < sa.colLen + sa.rowLen / 2; j++)
            {
                sa[i][j].color = ColorList.CharToColor(cells[position]);
                position++;
            }
        }
    }

    public static void changeSixanglesByS(Sixangles sa, TextAsset ta)
    {
        string[] parts = ta.text.Split('-');
        string cells = parts[2];
        int rowLen = int.Parse(parts[0]);
        int colLen = int.Parse(parts[1]);
        if (rowLen != sa.rowLen || colLen != sa.colLen)
        {
            // Unlike string_2_sixangles, a size mismatch restarts the grid using the asset's name,
            // and cells are set through ColorObj rather than color.
            sa.restart(ta.name);
        }
        int position = 0;
        for (int i = 0; i < sa.rowLen; i++)
        {
            for (int j = 0; j < sa.colLen + sa.rowLen / 2; j++)
            {
                sa[i][j].ColorObj = ColorList.CharToColor(cells[position]);
                position++;
            }
        }
    }
}
