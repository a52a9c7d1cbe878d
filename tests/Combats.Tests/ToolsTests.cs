/*
 * Places each tool as a component on a new GameObject, sets its public fields as the inspector
 * would, and runs engine frames so its Start and Update act as in a scene. Dialog tools are placed
 * in a started village and checked through the shared dialog manager. Pump waits for the expected
 * text, and the test then checks that two seconds of game time passed. The other tests check a
 * dice total through a private field, a Facebook login's console message, bar movement under a
 * held key, and an encrypt and decrypt round trip.
 */
using System;
using System.IO;
using System.Reflection;
using DiceMaster;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using static GameHarness;

// Job 29: the first commit's tools, each started as the editor starts it (placed in a scene, its
// Start; or the handler its button calls), on the stand-ins.
public class ToolsTests
{
	static DefaultDialogManager DialogManager()
	{
		return Singleton<DefaultDialogManager>.Instance;
	}

	// The tool placed in the village; its dialog shows two seconds after its Start.
	static T PlaceInVillage<T>() where T : MonoBehaviour
	{
		GameHarness.StartVillage();
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	static void PumpUntilShown(Func<bool> shown)
	{
		// Read before pumping, so a dialog shown before the two-second delay fails the assertion.
		float placed = Time.time;
		Assert.True(GameHarness.Pump(shown));
		Assert.True(Time.time - placed >= 2f);
	}

	[Fact]
	public void Test902DialogShowsTheExchangeForShieldsDialog()
	{
		Test902Dialog tool = PlaceInVillage<Test902Dialog>();
		// Mana, 120 and 3 must reappear as the dialog's quantity, payment and mana icon.
		tool.resource = Resource.Mana;
		tool.quantity = 120;
		tool.cost = 3;
		DefaultDialogManager dialogs = DialogManager();

		PumpUntilShown(() => dialogs.quantityText.text == "120");

		Assert.Equal(Text(dialogs.title902Id), dialogs.titleText.text);
		Assert.Equal(Text(dialogs.buy902Id), dialogs.buyText.text);
		Assert.Equal("3", dialogs.paymentText.text);
		Assert.True(dialogs.manaIcon.gameObject.activeSelf);
		Assert.True(dialogs.modalPanelObject.activeSelf);
	}

	[Fact]
	public void TestCostDialogShowsTheCostDialogOfItsTexts()
	{
		TestCostDialog tool = PlaceInVillage<TestCostDialog>();
		tool.titleId = "046.text.title";
		tool.buyText = "902.text.want.to.buy";
		tool.cost = 7;
		DefaultDialogManager dialogs = DialogManager();

		PumpUntilShown(() => dialogs.paymentText.text == "7");

		Assert.Equal(Text("046.text.title"), dialogs.titleText.text);
		Assert.Equal(Text("902.text.want.to.buy"), dialogs.buyText.text);
		Assert.True(dialogs.paymentPanel.activeSelf);
		Assert.True(dialogs.modalPanelObject.activeSelf);
	}

	[Fact]
	public void TestCostDialogWithIdShowsTheCostDialogOfTheId()
	{
		TestCostDialogWithId tool = PlaceInVillage<TestCostDialogWithId>();
		tool.dialogId = Dialogs.DialogId.Dialog_046;
		tool.cost = 11;
		DefaultDialogManager dialogs = DialogManager();

		PumpUntilShown(() => dialogs.paymentText.text == "11");

		Assert.Equal(Text(dialogs.title046Id), dialogs.titleText.text);
		Assert.Equal(Text(dialogs.buy046Id), dialogs.buyText.text);
		Assert.True(dialogs.modalPanelObject.activeSelf);
	}

	// Two dice at rest, showing 1 and 3.
	[Fact]
	public void TestDiceRegisterSumsTheNumbersItsDiceShow()
	{
		GameHarness.Start();
		Dice one = new GameObject("Die 1").AddComponent<Dice>();
		Dice three = new GameObject("Die 3").AddComponent<Dice>();
		three.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		TestDiceRegister register = new GameObject("TestDiceRegister").AddComponent<TestDiceRegister>();
		register.dice = new[] { one, three };
		// The register keeps its sum in a private field, read by reflection after ten frames; 1 +
		// 3 gives the expected 4.
		FieldInfo total = typeof(TestDiceRegister).GetField("total", BindingFlags.Instance | BindingFlags.NonPublic);

		EngineLoop.RunFrames(10);

		Assert.Equal(4, (int)total.GetValue(register));
	}

	[Fact]
	public void FacebookManagerTestLogsInWithTheTestAccount()
	{
		GameHarness.Start();
		FB.LogOut();
		FB.TestUserId = "1001";
		TextWriter log = Console.Error;
		StringWriter errors = new StringWriter();
		// Console.Error is swapped to capture the login message, and restored in finally so later
		// tests write to the real stream.
		Console.SetError(errors);
		try
		{
			new GameObject("FacebookManagerTest").AddComponent<FacebookManagerTest>().FacebookLogin();
		}
		finally
		{
			Console.SetError(log);
			FB.TestUserId = null;
		}

		Assert.True(FacebookManager.Instance.IsLoggedIn);
		// Trim drops the newline after the written line.
		Assert.Equal("[Error] Logged in !", errors.ToString().Trim());
	}

	// The bottom bar rises at a unit a second until it passes the top bar.
	[Fact]
	public void GradientDemoControlsKeepTheBottomBarUnderTheTopBar()
	{
		GameHarness.Start();
		gradient_DemoControls demo = new GameObject("gradient_DemoControls").AddComponent<gradient_DemoControls>();
		demo.topBar = new GameObject("TopBar").transform;
		demo.topBar.position = Vector3.up;
		demo.bottomBar = new GameObject("BottomBar").transform;

		Input.SetKey("w", true);
		// At one unit a second, 0.5 after 25 frames means each frame here is 0.02 seconds.
		EngineLoop.RunFrames(25);
		float bottomAfterHalfASecond = demo.bottomBar.position.y;
		EngineLoop.RunFrames(100);
		Input.SetKey("w", false);

		Assert.Equal(0.5f, bottomAfterHalfASecond, 3);
		// Without a limit, 100 more frames would take the bar to 2.5. It must stop within one
		// frame's step above the top bar at 1, and the top bar must not move.
		Assert.InRange(demo.bottomBar.position.y, 1f, 1f + Time.deltaTime + 0.001f);
		Assert.Equal(1f, demo.topBar.position.y);
	}

	[Fact]
	public void KeyChainCryptoDecryptsWhatItEncryptedWithTheSameSecret()
	{
		// Encrypting must change the text, and decrypting with the same secret must restore it
		// exactly.
		string encrypted = KeyChainCrypto.Crypt("Hello, world", "abc");

		Assert.NotEqual("Hello, world", encrypted);
		Assert.Equal("Hello, world", KeyChainCrypto.Decrypt(encrypted, "abc"));
	}
}
