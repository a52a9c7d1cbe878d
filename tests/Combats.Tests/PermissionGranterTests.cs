/*
 * These tests cover the AndroidPermissionGranter plug-in. Each Android test resets the engine,
 * sets the platform, clears the plug-in's private static isDummy flag through reflection and
 * empties the recorded AndroidJavaObject calls. It then makes calls, checks which native methods
 * were recorded, and plays the device's answers as messages to the PermissionGranter object. Off
 * Android, calls are answered at once and nothing is recorded. The manifest test runs
 * GenerateManifest in a temporary working directory and reads the file back as XML.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using AndroidPermissionGranter;
using UnityEngine;
using Xunit;

// Job 1 (permissions) and job 2 (the settings asset writes the plug-in's manifest).
public class PermissionGranterTests
{
	/// <summary>
	/// This is the namespace of the android: attributes; GetAttribute finds name, targetSdkVersion
	/// and maxSdkVersion only with it.
	/// </summary>
	const string ANDROID = "http://schemas.android.com/apk/res/android";

	// A fresh start of the app on the given platform: the plug-in keeps its state in statics.
	static void StartApp(RuntimePlatform platform)
	{
		EngineLoop.Reset();
		Application.platform = platform;
		// The flag is private and static, so it is set by reflection to give each test the same
		// starting state.
		typeof(PermissionGranter).GetField("isDummy", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		AndroidJavaObject.Calls.Clear();
	}

	// What the device does when it answers: a message to the plug-in's object.
	static void NativeAnswer(string method, string value)
	{
		// This mirrors a message from the device: method names the plug-in's handler, and value is
		// the JSON or number text it parses.
		GameObject.Find("PermissionGranter").SendMessage(method, value);
	}

	[Fact]
	public void OffAndroidEveryCallIsAnsweredLocally()
	{
		StartApp(RuntimePlatform.LinuxPlayer);
		List<string> granted = new List<string>();
		DialogResponse? response = null;

		// On Linux, checks report granted and no rationale, the grant callback fires at once with
		// true, the dialog answers Neutral, and no Java call is made.
		Assert.True(PermissionGranter.CheckPermission(Permission.CAMERA));
		Assert.False(PermissionGranter.ShouldShowRequestPermissionRationale(Permission.CAMERA));
		PermissionGranter.GrantPermission(Permission.CAMERA, (id, isGranted) => granted.Add(id + isGranted));
		PermissionGranter.ShowAlertDialog(r => response = r, "message", "ok");
		PermissionGranter.ShowToast("toast");
		PermissionGranter.OpenAppSettingsScreen();

		Assert.Equal(new[] { Permission.CAMERA + true }, granted);
		Assert.Equal(DialogResponse.Neutral, response);
		Assert.Empty(AndroidJavaObject.Calls);
	}

	[Fact]
	public void OnAndroidTheNativeAnswerReachesEveryWaitingCallbackOnce()
	{
		StartApp(RuntimePlatform.Android);
		List<string> answers = new List<string>();
		List<string> events = new List<string>();
		PermissionGranter.OnPermissionRequestResponded.AddListener((id, isGranted) => events.Add(id + isGranted));

		PermissionGranter.GrantPermission(Permission.CAMERA, (id, isGranted) => answers.Add("first " + isGranted));
		PermissionGranter.GrantPermission(Permission.CAMERA, (id, isGranted) => answers.Add("second " + isGranted));
		PermissionGranter.GrantPermission(Permission.READ_PHONE_STATE, (id, isGranted) => answers.Add("phone " + isGranted));

		// Every request goes to the device, including the second one for the same permission.
		Assert.Equal(3, AndroidJavaObject.Calls.Count(c => c.Method == "grantPermission"));
		Assert.Empty(answers);

		// An unknown id and a repeated id in the same answer fire nothing more.
		NativeAnswer("OnPermissionRequested", "{\"permissions\":[{\"permission\":\"" + Permission.CAMERA + "\",\"isGranted\":true},"
			+ "{\"permission\":\"unknown\",\"isGranted\":true},{\"permission\":\"" + Permission.CAMERA + "\",\"isGranted\":false}]}");

		// Both camera callbacks fire once, with the first entry's true; the repeated false entry
		// and the unknown id change nothing.
		Assert.Equal(new[] { "first True", "second True" }, answers);
		// The event fires once per answered id, not once per callback.
		Assert.Equal(new[] { Permission.CAMERA + true }, events);
	}

	[Fact]
	public void OnAndroidCallsGoToTheDeviceAndDialogAnswersFireOnce()
	{
		StartApp(RuntimePlatform.Android);
		List<DialogResponse> responses = new List<DialogResponse>();

		PermissionGranter.CheckPermission(Permission.CAMERA);
		PermissionGranter.ShowToast("toast", ToastLength.Long);
		PermissionGranter.OpenAppSettingsScreen();
		PermissionGranter.ShowAlertDialog(r => responses.Add(r), "message", "ok", "no");

		Assert.Equal(new[] { "checkPermission", "showToast", "openAppSettingsScreen", "showAlertDialog" },
			AndroidJavaObject.Calls.Where(c => c.ClassName == "com.valmemex.permissiongranter.PermissionGranter").Select(c => c.Method));
		// Args[2] is the toast length, passed as an int.
		Assert.Equal((int)ToastLength.Long, AndroidJavaObject.Calls.First(c => c.Method == "showToast").Args[2]);

		// Text that is not a number is ignored. -1 maps to Positive, and the second answer finds
		// no dialog waiting, so it adds nothing.
		NativeAnswer("OnDialogResponse", "not a number");
		Assert.Empty(responses);
		NativeAnswer("OnDialogResponse", "-1");
		NativeAnswer("OnDialogResponse", "-2");
		Assert.Equal(new[] { DialogResponse.Positive }, responses);
	}

	// A permission asked again from its denial's callback waits for the answer to that request.
	[Fact]
	public void OnAndroidAPermissionAskedAgainOnDenialGetsTheNextAnswer()
	{
		StartApp(RuntimePlatform.Android);
		List<string> answers = new List<string>();

		PermissionGranter.GrantPermission(Permission.CAMERA, (id, isGranted) =>
		{
			answers.Add("first " + isGranted);
			// This request is registered inside the first callback, so the answer being delivered
			// must not reach it.
			PermissionGranter.GrantPermission(Permission.CAMERA, (id2, isGranted2) => answers.Add("again " + isGranted2));
		});
		NativeAnswer("OnPermissionRequested", "{\"permissions\":[{\"permission\":\"" + Permission.CAMERA + "\",\"isGranted\":false}]}");
		Assert.Equal(new[] { "first False" }, answers);
		NativeAnswer("OnPermissionRequested", "{\"permissions\":[{\"permission\":\"" + Permission.CAMERA + "\",\"isGranted\":true}]}");

		Assert.Equal(new[] { "first False", "again True" }, answers);
		// The nested request also went to the device.
		Assert.Equal(2, AndroidJavaObject.Calls.Count(c => c.Method == "grantPermission"));
	}

	// A dialog shown from the answer of another waits for its own answer.
	[Fact]
	public void OnAndroidADialogShownFromADialogsAnswerGetsItsOwnAnswer()
	{
		StartApp(RuntimePlatform.Android);
		List<string> responses = new List<string>();

		PermissionGranter.ShowAlertDialog(r =>
		{
			responses.Add("first " + r);
			PermissionGranter.ShowAlertDialog(r2 => responses.Add("second " + r2), "sure?", "yes", "no");
		}, "message", "ok", "no");
		// -2 answers the first dialog with Negative, and its callback shows the second dialog; -1
		// then reaches only that one.
		NativeAnswer("OnDialogResponse", "-2");
		NativeAnswer("OnDialogResponse", "-1");

		Assert.Equal(new[] { "first " + DialogResponse.Negative, "second " + DialogResponse.Positive }, responses);
	}

	[Fact]
	public void GenerateManifestWritesOneUsesPermissionForEachEntry()
	{
		PermissionGranterSettings settings = ScriptableObject.CreateInstance<PermissionGranterSettings>();
		settings.AddDangerousPermission(Permission.CAMERA);
		// The same dangerous permission is added twice, and the manifest holds it once.
		settings.AddDangerousPermission(Permission.CAMERA);
		settings.AddNormalPermission("android.permission.INTERNET");
		// Only this normal entry gets a maxSdkVersion.
		settings.normalUsesPermissions[0].MaxSdkVersion = 18;

		string folder = Directory.CreateTempSubdirectory().FullName;
		string previous = Directory.GetCurrentDirectory();
		// GenerateManifest writes to a relative path, so the working directory is moved into a
		// temporary folder and restored in finally.
		Directory.SetCurrentDirectory(folder);
		try
		{
			settings.GenerateManifest();
		}
		finally
		{
			Directory.SetCurrentDirectory(previous);
		}

		XmlDocument manifest = new XmlDocument();
		manifest.Load(Path.Combine(folder, "Assets/Plugins/Android/PermissionGranter/AndroidManifest.xml"));
		Assert.Equal("com.valmemex.permissiongranter", manifest.DocumentElement.GetAttribute("package"));
		Assert.Equal("23", ((XmlElement)manifest.GetElementsByTagName("uses-sdk")[0]).GetAttribute("targetSdkVersion", ANDROID));
		XmlElement[] permissions = manifest.GetElementsByTagName("uses-permission").Cast<XmlElement>().ToArray();
		// The dangerous entry comes before the normal one, with one uses-permission each.
		Assert.Equal(new[] { Permission.CAMERA, "android.permission.INTERNET" }, permissions.Select(p => p.GetAttribute("name", ANDROID)));
		// maxSdkVersion is written only where one was set.
		Assert.False(permissions[0].HasAttribute("maxSdkVersion", ANDROID));
		Assert.Equal("18", permissions[1].GetAttribute("maxSdkVersion", ANDROID));
	}
}
