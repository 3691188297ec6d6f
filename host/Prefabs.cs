using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The panel prefabs that GameManager and SettingsBtnCtrl instantiate: each a
    /// ContainerCtrl (with its ReturnBtn) before the panel script, and the children the panel
    /// looks up.</summary>
    public static class Prefabs
    {
        public static GameObject Settings(Transform holder)
        {
            GameObject panel = Ui.Make(holder, "SettingsContainer", typeof(Image));
            return panel;
        }

        public static void Containers(GameManager gm, Transform holder)
        {
        }
    }
}
