/*
 * Supplies shared WPF commands that take the target Window as the command parameter: one closes
 * it, and one starts a mouse drag move. Each command is built on first read of its property and
 * then reused as the same instance.
 */
using System;
using WPFLauncher.Common;


namespace WPFLauncher.Util
{
    public static class GlobalCommands
    {
        #region Command Definition

        private static RelayCommand m_defaultCloseCommand;

        public static RelayCommand DefaultCloseCommand
        {
            get
            {
                if (m_defaultCloseCommand == null)
                {
                    m_defaultCloseCommand = new RelayCommand((obj) =>
                    {
                        // A parameter that is not a Window, including null, is ignored.
                        var win = obj as System.Windows.Window;

                        if (win != null)
                        {
                            win.Close();
                        }
                    });
                }
                return m_defaultCloseCommand;
            }
        }

        private static RelayCommand m_defaultWinDragMoveCommand;

        public static RelayCommand DefaultWinDragMoveCommand
        {
            get
            {
                if (m_defaultWinDragMoveCommand == null)
                {
                    m_defaultWinDragMoveCommand = new RelayCommand((x) =>
                    {
                        // WPF's DragMove throws InvalidOperationException unless the left mouse
                        // button is down. It is caught and logged so that a binding raised at the
                        // wrong moment does not crash the window.
                        try
                        {
                            var win = x as System.Windows.Window;
                            win?.DragMove();
                        }
                        catch (Exception e)
                        {
                            Logger.Default.Error(e.Message);
                        }
                    });
                }
                return m_defaultWinDragMoveCommand;
            }
        }
        #endregion //Command Definition
    }
}
