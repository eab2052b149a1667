/*
 * Static Windows Forms helpers: a modal folder picker returning the chosen path or null, and
 * readers of the mouse cursor's screen position.
 */
namespace EvbeZa.WinForm
{
    public class WinFormTools
    {
        public static string SelectFolderDialog(string defaultFolder)
        {
            System.Windows.Forms.FolderBrowserDialog m_dlgFolder = new System.Windows.Forms.FolderBrowserDialog();
            m_dlgFolder.SelectedPath = defaultFolder;
            if (m_dlgFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return m_dlgFolder.SelectedPath;
            }
            // Cancel or any non-OK result gives null, so callers must check before using the path.
            return null;
        }

        /// <summary>
        /// Each call reads the cursor separately, so X and Y may come from different moments if the
        /// mouse moves.
        /// </summary>
        public static int GetMousePositionX()
        {
            return System.Windows.Forms.Control.MousePosition.X;
        }

        public static int GetMousePositionY()
        {
            return System.Windows.Forms.Control.MousePosition.Y;
        }
    }
}
