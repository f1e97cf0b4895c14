/*
 * Drives the Loading, Score and SelectModel levels with the host's commands and checks what they
 * show and save. Each test opens a level and runs a frame so its scripts start. It then clicks the
 * level script's handlers and reads labels, sprites, dialog x positions and PlayerPrefs. Ten
 * frames are run before a dialog's position is read, so its tween has finished.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	static string Sprite(string name) => Find(name).GetComponent<UISprite>().spriteName;
	static string Preview => Find("Preview").renderer.material.mainTexture?.name;

	[Fact]
	public void Loading_fills_its_bar_until_the_named_scene_replaces_it()
	{
		UtilTools.SceneName = "Score";
		Open("Loading");
		// LoadLevelAsync takes 30 frames here: after 29 the level is still Loading, and the 30th
		// swaps in Score.
		Do("frames 11");
		Assert.Equal(0.10f, Find("Progress").GetComponent<UISlider>().value, 3);
		Do("frames 18");
		Assert.Equal("Loading", Level);
		Do("frames 1");
		Assert.Equal("Score", Level);
	}

	[Fact]
	public void The_score_table_inserts_in_order_and_drops_the_tenth()
	{
		// 6 goes in after 9, the rest move down one place, and the last 1 falls off.
		int[] saved = { 9, 5, 3, 2, 2, 2, 1, 1, 1, 1 };
		for (int i = 0; i < 10; i++) PlayerPrefs.SetInt("score" + (i + 1), saved[i]);
		UtilTools.CheckAndSetScore(6);
		Assert.Equal(new[] { 9, 6, 5, 3, 2, 2, 2, 1, 1, 1 }, Enumerable.Range(1, 10).Select(i => PlayerPrefs.GetInt("score" + i)));
	}

	[Fact]
	public void Score_shows_the_saved_table_best_first_and_goes_back_to_Main()
	{
		for (int i = 1; i <= 10; i++) PlayerPrefs.SetInt("score" + i, 110 - 10 * i);
		Open("Score");
		Do("frames 1");
		Assert.Equal(Enumerable.Range(1, 10).Select(i => (110 - 10 * i).ToString()), Enumerable.Range(1, 10).Select(i => Text("Score" + i)));
		// Back reaches Main through the 30-frame asynchronous load.
		Do("click OnBackClick");
		Do("frames 30");
		Assert.Equal("Main", Level);
	}

	[Fact]
	public void SelectModel_browses_with_price_and_arrows_but_not_under_a_dialog()
	{
		PlayerPrefs.SetInt("Coin", 42);
		Open("SelectModel");
		Do("frames 1");
		Assert.Equal("42", Text("CoinLabel"));
		Assert.Equal("player1", Sprite("ModelSprite"));
		Assert.False(Find("LeftButton").activeSelf);
		Assert.False(Find("UnlockPanel").activeSelf);
		// In these tests the second model costs 1 and the third 500; the left arrow hides on the
		// first model and the right arrow on the last.
		Do("click RightOnClick");
		Assert.Equal("player2", Sprite("ModelSprite"));
		Assert.True(Find("UnlockPanel").activeSelf);
		Assert.Equal("1", Text("SaleLabel"));
		Assert.True(Find("LeftButton").activeSelf && Find("RightButton").activeSelf);
		Do("click RightOnClick");
		Assert.Equal("500", Text("SaleLabel"));
		Assert.False(Find("RightButton").activeSelf);
		// With the buy dialog open, LeftOnClick leaves the third model shown.
		Do("click ConfirmBuy");
		Do("click LeftOnClick");
		Assert.Equal("player3", Sprite("ModelSprite"));
	}

	[Fact]
	public void The_buy_dialog_opens_and_cancels()
	{
		Open("SelectModel");
		Do("frames 1");
		Do("click RightOnClick");
		Do("click ConfirmBuy");
		Do("frames 10");
		Assert.Equal(0, X("BuyDialog"));
		Do("click BuyCannel");
		Do("frames 10");
		Assert.Equal(1000, X("BuyDialog"));
		Do("click LeftOnClick");
		Assert.Equal("player1", Sprite("ModelSprite"));
	}

	[Fact]
	public void Buying_takes_the_whole_price_of_the_character_shown()
	{
		// At 499 the purchase fails: the coins stay, NoMoneyDialog comes in to 0, and OK sends it
		// back to 1500. At 500 the coins drop to 0, model two is owned and chosen, and NoMoneyOK
		// still moves that dialog from 1500 to 3000.
		foreach (int coins in new[] { 499, 500 })
		{
			PlayerPrefs.SetInt("Coin", coins);
			Open("SelectModel");
			Do("frames 1");
			Do("click RightOnClick");
			Do("click RightOnClick");
			Do("click ConfirmBuy");
			Do("frames 10");
			Do("click BuyOK");
			Do("frames 10");
			bool bought = coins == 500;
			Assert.Equal(1000, X("BuyDialog"));
			Assert.Equal(bought ? 0 : 499, PlayerPrefs.GetInt("Coin"));
			Assert.Equal(bought ? 1 : 0, PlayerPrefs.GetInt("Model2"));
			Assert.Equal(bought ? 2 : 0, PlayerPrefs.GetInt("CurrModel"));
			Assert.Equal(bought, !Find("UnlockPanel").activeSelf);
			Assert.Equal(bought ? 1500 : 0, X("NoMoneyDialog"));
			Do("click NoMoneyOK");
			Do("frames 10");
			Assert.Equal(bought ? 3000 : 1500, X("NoMoneyDialog"));
		}
	}

	[Fact]
	public void A_colour_shows_and_saves_when_owned_and_offers_to_buy_when_not()
	{
		// Only the second colour is owned. Choosing it shows and saves it, while the third leaves
		// the preview and the saved choice alone and opens the buy dialog.
		PlayerPrefs.SetInt("Model1", 1);
		Open("SelectModel");
		Do("frames 1");
		Do("click selectColorTwo");
		Assert.Equal("player2", Preview);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrModel"));
		Do("click selectColorThree");
		Do("frames 10");
		Assert.Equal("player2", Preview);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrModel"));
		Assert.Equal(0, X("BuyDialog"));
	}

	[Fact]
	public void Start_saves_an_owned_choice_that_the_run_wears_and_Back_opens_Main()
	{
		PlayerPrefs.SetInt("Model1", 1);
		Open("SelectModel");
		Do("frames 1");
		Do("click RightOnClick");
		Do("click RightOnClick");
		// The third model is not owned, so Start leaves CurrModel at 0.
		Do("click StartOnClick");
		Assert.Equal(0, PlayerPrefs.GetInt("CurrModel"));

		Open("SelectModel");
		Do("frames 1");
		Do("click RightOnClick");
		Do("click StartOnClick");
		Do("frames 31");
		Assert.Equal("Run", Level);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrModel"));
		Assert.Equal("player2", Player.transform.FindChild("texture").renderer.material.mainTexture.name);

		Open("SelectModel");
		// Back works without a first frame, before any Start has run.
		Do("click BackOnClick");
		Do("frames 30");
		Assert.Equal("Main", Level);
	}
}
