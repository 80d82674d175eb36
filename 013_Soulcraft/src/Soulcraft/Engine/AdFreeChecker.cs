/*
 * Answers IAdFree: false only when a root scene with account data exists and Premium is false. A
 * missing scene or missing account data counts as ad-free.
 */
namespace Soulcraft.Engine
{
    public class AdFreeChecker : SoulcraftVersionInfo.IAdFree
    {
        public bool IsAdFree
        {
            
            get
            {
                if (Program.RootScene != null && Program.RootScene.AccountData != null && (Program.RootScene.AccountData.Premium== false))
                {
                    return false;
                }
                return true;
            }
        }
    }
}
