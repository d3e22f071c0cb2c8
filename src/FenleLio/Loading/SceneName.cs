/*
 * Scene identifiers, implicitly numbered from PreloaderScene as 0 to InGameScene as 6.
 */
namespace FenleLio.Loading
{
    public enum SceneName
    {
        PreloaderScene,
        LoadingScene,
        MenuScene,
        GameScene,
        HeroScene,
        ShopScene,
        InGameScene
    }
}
