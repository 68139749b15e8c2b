/*
 * A ListView switched to owner drawing whose item handler still asks for default drawing.
 */
using System.Windows.Forms;

public class ListViewPatched : ListView
{
    public ListViewPatched()
    {
        OwnerDraw = true;
        DrawItem += new DrawListViewItemEventHandler(lv_DrawItem);
    }

    private void lv_DrawItem(object sender, DrawListViewItemEventArgs e)
    {
        e.DrawDefault = true;
    }
}
