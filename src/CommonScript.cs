using UnityEngine;

/// <summary>
/// Store links: three other games, and this game's own page for rating.
/// </summary>
public class CommonScript
{
    // Placeholders: the store ids of the published games go here.
    private const string StorePage = "market://details?id=";
    private const string Game1Id = "game1";
    private const string Game2Id = "game2";
    private const string Game3Id = "game3";
    private const string ThisGameId = "thisgame";

    public void Game1()
    {
        Application.OpenURL(StorePage + Game1Id);
    }

    public void Game2()
    {
        Application.OpenURL(StorePage + Game2Id);
    }

    public void Game3()
    {
        Application.OpenURL(StorePage + Game3Id);
    }

    /// <summary>
    /// Opens this game's page and stores "RateUs", which stops the prompt after level 7.
    /// </summary>
    public void RateUs()
    {
        Application.OpenURL(StorePage + ThisGameId);
        PlayerPrefs.SetInt("RateUs", 1);
    }
}
