/*
 * Runs a model-selection and purchase screen over three player models indexed 0 to 2. Start loads
 * unlock flags and coins through UtilTools and shows the saved model. The left and right handlers
 * move CurrIndex and refresh the sprite, lock panel and arrows. The buy flow sets isBuyShow, which
 * blocks navigation and colour picks while a dialog is up. BuyOK charges coins and persists the
 * unlock and selection in PlayerPrefs before StartOnClick hands off to the Loading scene.
 */
using UnityEngine;
using AnimationOrTween;
public class SelectModel : MonoBehaviour {
	public GameObject MainRoot;
	public GameObject ModelRoot;
	public UILabel CoinLabel;
	public UILabel SaleLabel;
	public GameObject BuyPanel;
	public GameObject UnlockPanel;
	public UISprite ModelSprite;
	public UISprite LeftSprite;
	public UISprite RightSprite;
	public UIButton LeftButton;
	public UIButton RightButton;
	private int CurrIndex;
	public GameObject playerTexture;
	public Texture[] texture;
	public UILabel[] ModelLock;
	public UILabel[] ModelGold;
	public GameObject Player;
	public GameObject BuyDialog;
	public GameObject NoMoneyDialog;
	/// <summary>
	/// The three arrays are indexed by model index: the string price goes on the sale label, and
	/// the int price is what BuyOK charges.
	/// </summary>
	private static string[]  ModelPay = new string[]{"0","1","500"};
	private static int[] ModelPayInt = new int[]{0,1,500};
	private static string[] ModelName = new string[]{"player1","player2","player3"};
	//购买的模型的index
	private int BuyModelIndex;
	//是否显示购买面板
	private bool isBuyShow = false;
	// Use this for initialization
	void Start () {
		UtilTools.ReadModelLock();
		UtilTools.readCoin();
		CoinLabel.text = UtilTools.Coin + "";
		// Model[i] == 0 means locked, so ReadModelLock must run before this index is used.
		CurrIndex = UtilTools.CurrModel;
		ModelSprite.spriteName = ModelName[CurrIndex];
		SetUnlock(UtilTools.Model[CurrIndex]==0);
		CheckArrow();
	}
	/// <summary>
	/// At index 0 or 2 that side's sprite becomes "arrow2" and its button is hidden; the click
	/// handlers also clamp, so CurrIndex stays within 0 to 2.
	/// </summary>
	private void CheckArrow(){
		if(CurrIndex == 0){
			LeftSprite.spriteName = "arrow2";
			RightSprite.spriteName = "arrow";
			LeftButton.gameObject.SetActive(false);
			RightButton.gameObject.SetActive(true);
		}
		if(CurrIndex == 1){
			LeftSprite.spriteName = "arrow";
			RightSprite.spriteName = "arrow";
			LeftButton.gameObject.SetActive(true);
			RightButton.gameObject.SetActive(true);
		}
		if(CurrIndex == 2){
			LeftSprite.spriteName = "arrow";
			RightSprite.spriteName = "arrow2";
			LeftButton.gameObject.SetActive(true);
			RightButton.gameObject.SetActive(false);
		}
	}
	private void SetUnlock(bool locked)
	{
		if(locked)
		{
			SaleLabel.text = ModelPay[CurrIndex];
			UnlockPanel.SetActive(true);
		}else{
			UnlockPanel.SetActive(false);
		}
	}
	/// <summary>
	/// Does nothing while a dialog is open. Otherwise it decrements and clamps at 0, so a click at
	/// index 0 leaves it at 0.
	/// </summary>
	public void LeftOnClick(){
		if(isBuyShow){
			return;
		}
		CurrIndex --;
		if(CurrIndex<0){
			CurrIndex = 0;
		}
		SetUnlock(UtilTools.Model[CurrIndex]==0);
		ModelSprite.spriteName = ModelName[CurrIndex];
		CheckArrow();
	}
	public void RightOnClick(){
		if(isBuyShow){
			return;
		}
		CurrIndex ++;
		if(CurrIndex>2){
			CurrIndex = 2;
		}
		SetUnlock(UtilTools.Model[CurrIndex]==0);
		ModelSprite.spriteName = ModelName[CurrIndex];
		CheckArrow();
	}
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// Only an unlocked model is saved; a locked one leaves the earlier CurrModel in place.
	/// </summary>
	public void StartOnClick(){
		if(UtilTools.Model[CurrIndex] == 1){
			SaveCurrModel(CurrIndex);
		}
		UtilTools.SceneName = "Run";
		Application.LoadLevel("Loading");
	}
	public void BackOnClick(){
		UtilTools.SceneName = "Main";
		Application.LoadLevel("Loading");
	}
	/// <summary>
	/// Model 0 needs no lock check because ReadModelLock always stores Model0 as 1.
	/// </summary>
	public void selectColorOne(){
		if(isBuyShow){
			return;
		}
		playerTexture.renderer.material.mainTexture = texture[0];
		SaveCurrModel(0);
	}
	
	public void selectColorTwo(){
		if(isBuyShow){
			return;
		}
		if(UtilTools.Model[1]==0){
			ConfirmBuy(1);
			return;
		}
		playerTexture.renderer.material.mainTexture = texture[1];
		SaveCurrModel(1);
	}
	public void selectColorThree(){
		if(isBuyShow){
			return;
		}
		if(UtilTools.Model[2]==0){
			ConfirmBuy(2);
			return;
		}
		playerTexture.renderer.material.mainTexture = texture[2];
		SaveCurrModel(2);
	}
	/// <summary>
	/// Tweens BuyDialog to the origin over 0.2 seconds; isBuyShow stays true until BuyCannel, a
	/// successful BuyOK or NoMoneyOK clears it.
	/// </summary>
	public void ConfirmBuy(int i)
	{
		isBuyShow = true;
		TweenPosition.Begin(BuyDialog,0.2f,Vector3.zero);
	}
	public void ConfirmBuy()
	{
		isBuyShow = true;
		TweenPosition.Begin(BuyDialog,0.2f,Vector3.zero);
	}
	/// <summary>
	/// Charges ModelPayInt[CurrIndex]; with 600 coins, buying index 2 leaves 100. Writes
	/// "Model"+index = 1, the key ReadModelLock reads. When coins are short it shows NoMoneyDialog
	/// and keeps isBuyShow true.
	/// </summary>
	public void BuyOK()
	{
		Vector3 pos = BuyDialog.transform.position;
		pos.x +=1000;
		TweenPosition.Begin(BuyDialog,0.2f,pos);
		if(UtilTools.Coin >=	ModelPayInt[CurrIndex] )
		{
			UtilTools.Coin -= ModelPayInt[CurrIndex];
			UtilTools.SaveCoin(UtilTools.Coin);
			SaveCurrModel(CurrIndex);
			PlayerPrefs.SetInt("Model"+CurrIndex,1);
			UtilTools.Model[CurrIndex] = 1;
			isBuyShow = false;
		}else{
			TweenPosition.Begin(NoMoneyDialog,0.2f,Vector3.zero);
		}
		SetUnlock(UtilTools.Model[CurrIndex]==0);
	}
	
	public void BuyCannel()
	{
		Vector3 pos = BuyDialog.transform.position;
		pos.x +=1000;
		TweenPosition.Begin(BuyDialog,0.2f,pos);
		isBuyShow = false;
	}
	/// <summary>
	/// Stores the choice in PlayerPrefs and mirrors it in the static field, so later scenes need
	/// not reread it.
	/// </summary>
	public void SaveCurrModel(int i)
	{
		PlayerPrefs.SetInt("CurrModel",i);
		UtilTools.CurrModel = i;
	}
	public void NoMoneyOK()
	{
		isBuyShow = false;
		Vector3 pos = NoMoneyDialog.transform.position;
		pos.x +=1500;
		TweenPosition.Begin(NoMoneyDialog,0.2f,pos);
	}
}
