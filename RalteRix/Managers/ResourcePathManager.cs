/*
 * Builds resource path strings for a singleton manager. Each getter joins a fixed folder prefix
 * onto the caller's name, such as GetUIPanelPath("Login") giving "UI/Login". GetMineElementPath
 * instead turns a numeric code, given as text, into a fixed prefab path. The getters keep no
 * state, and Init and Release only pass through to the base singleton.
 */
using RalteRix.Singletons;
namespace RalteRix.Managers
{
    public class ResourcePathManager : SingletonTemplate<ResourcePathManager>
    {
        public override void Init()
        {
            base.Init();
        }

        public override void Release()
        {
            base.Release();
        }

        /// <summary>
        /// The name is not checked, so an empty name gives just "UI/".
        /// </summary>
        public string GetUIPanelPath(string name)
        {
            return "UI/" + name;
        }

        public string GetPoolPath(string name)
        {
            return "Pools/" + name;
        }

        public string GetEffectPath(string effectName)
        {
            return "Effects/" + effectName;
        }

        public string GetIconsPath(string name)
        {
            return "Icons/" + name;
        }

        /// <summary>
        /// The code is matched as exact text, so "01", " 1" or a null string fall through every
        /// case. For example, "12" returns "Prefabs/Props/Bomb". Both "0" and any unmatched code
        /// return an empty string, so callers must treat empty as "nothing to load".
        /// </summary>
        public string GetMineElementPath(string str)
        {
            string path = string.Empty;

            switch (str)
            {
                case "0":
                    path = string.Empty;
                    break;
                case "1":
                    path = "Prefabs/SceneElements/Marble";
                    break;
                case "2":
                    path = "Prefabs/SceneElements/Soil";
                    break;
                case "3":
                    path = "Prefabs/SceneElements/Stone";
                    break;
                case "4":
                    path = "Prefabs/SceneElements/Diamond";
                    break;
                case "5":
                    path = "Prefabs/SceneElements/MagicStone";
                    break;
                case "6":
                    path = "Prefabs/SceneElements/GuideCard";
                    break;
                case "7":
                    path = "Prefabs/SceneElements/SpiderWeb";
                    break;
                case "8":
                    path = "Prefabs/SceneElements/Portal";
                    break;

                // Codes 9 to 12 point into Prefabs/Props, the same folder GetPropPath uses. So "9"
                // gives the same path as GetPropPath("Fireball").
                case "9":
                    path = "Prefabs/Props/Fireball";
                    break;
                case "10":
                    path = "Prefabs/Props/Bullet";
                    break;
                case "11":
                    path = "Prefabs/Props/MagicBall";
                    break;
                case "12":
                    path = "Prefabs/Props/Bomb";
                    break;

                // Codes 13 to 18 map to buff prefabs.
                case "13":
                    path = "Prefabs/Buffs/Shield";
                    break;

                case "14":
                    path = "Prefabs/Buffs/Rage";
                    break;

                case "15":
                    path = "Prefabs/Buffs/AddSpeed";
                    break;

                case "16":
                    path = "Prefabs/Buffs/SlowSpeed";
                    break;

                case "17":
                    path = "Prefabs/Buffs/Reverse";
                    break;

                case "18":
                    path = "Prefabs/Buffs/RandomBuff";
                    break;

                    //Character

                case "19":
                    // Codes 19 to 21 are characters: two enemy variants and the player.
                    path = "Prefabs/Enemys/Enemy";
                    break;

                case "20":
                    path = "Prefabs/Enemys/Enemy2";
                    break;
                case "21":
                    path = "Prefabs/Player/Player";
                    break;

            }

            return path;
        }

        public string GetGuideCardImagePath(string i)
        {
            // The number is appended with no separator, so "3" becomes "GuideCardImage/Guide3".
            return "GuideCardImage/Guide" + i;
        }

        public string GetPropPath(string name)
        {
            // Takes a prefab name rather than a numeric code, unlike GetMineElementPath.
            return "Prefabs/Props/" + name;
        }

        public string GetErrorInfoImgPath(string name)
        {
            return "ErrorInfo/" + name;
        }

        public string GetPromptImagePath(string name)
        {
            return "PromptImage/" + name;
        }
    }

}
