public enum SceneIndex
{
    Login = 0,
    Game = 1,
}
