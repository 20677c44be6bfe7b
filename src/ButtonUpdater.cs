using System;

namespace SydaTia.Game
{
    /// <summary>
    /// Shows an upgrade's state on its button. The upgrade table's ButtonUpdater column names the
    /// class (in this namespace).
    /// </summary>
    public abstract class ButtonUpdater
    {
        /// <summary>
        /// A new updater of the class of that name.
        /// </summary>
        public static ButtonUpdater GetUpdater(string name)
        {
            Type type = typeof(ButtonUpdater).Assembly.GetType(typeof(ButtonUpdater).Namespace + "." + name);
            return (ButtonUpdater)Activator.CreateInstance(type);
        }

        public abstract void UpdateButtonUI(UpgradeButton button, UpgradeHandler handler);
    }
}
