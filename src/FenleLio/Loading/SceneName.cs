/*
 * Scene identifiers, implicitly numbered from Preloader as 0 to InGameScene as 6. Tutorial is the
 * fight scene under another name; DontDestroyOnLoadScene is no build index (-1, as Unity numbers it).
 */
namespace FenleLio.Loading
{
    public enum SceneName
    {
        Preloader,
        LoadingScene,
        MenuScene,
        GameScene,
        HeroScene,
        ShopScene,
        InGameScene,
        Tutorial = InGameScene,
        DontDestroyOnLoadScene = -1
    }
}
