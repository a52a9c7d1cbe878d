/*
 * Context-menu entries open sample popup dialogs. Start registers a PopupDialogService under the
 * key "popupDialog", and each menu method fetches that service to build a dialog around spawned
 * content. Message dialogs are either shown at once or enqueued, each titled with a fresh GUID.
 * Building dialogs get a building with a random type and level.
 */
using UnityEngine;
using FootballImperivm.UI;
using System;
using FootballImperivm;

public class DialogTester : MonoBehaviour {

	public MessageDialog messageContent;
	public BuildingInfoContent buildingInfoContent;
	public BuildingUpgradeContent buildingUpgradeContent;
	
	void Start () {
		// Every menu method looks up this key, so Start must have run before any of them is used.
		Locator.Provide<DialogService> ("popupDialog", () => new PopupDialogService ());
	}

	public void ConfigCacheReady () {

	}

	static readonly string LOREM_IPSUM = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Ut volutpat eros a felis hendrerit volutpat. Quisque tristique sem id lacus facilisis dapibus. Interdum et malesuada fames ac ante ipsum primis in faucibus. Vivamus euismod, lorem ut lacinia laoreet, ante urna maximus sem, in fringilla felis massa aliquam ipsum. Ut convallis magna eu arcu tristique, eget maximus leo bibendum. Nulla facilisi. Sed in tortor ut tortor viverra tincidunt eget non metus. Ut in mi diam. Cum sociis natoque penatibus et magnis dis parturient montes, nascetur ridiculus mus. Nam quis nunc velit. Vivamus sagittis sapien nisl, eget volutpat enim rhoncus eget. \n\nMorbi cursus nibh et lorem commodo, quis venenatis velit tristique.Nulla laoreet ut ligula nec finibus.Cras sollicitudin posuere enim in venenatis.Vestibulum a elit eu libero suscipit sollicitudin.Curabitur id erat ac nibh imperdiet sodales et ac lorem. Etiam porttitor sem sed dolor gravida laoreet.Integer quis urna non tellus mollis euismod.Morbi lobortis a orci non pharetra. Nullam luctus consequat mauris, vestibulum fringilla ipsum tristique sed.Nullam faucibus augue aliquam libero dapibus lacinia.Integer posuere lorem eu sapien laoreet blandit.Morbi eget ligula pulvinar purus gravida imperdiet.Mauris congue ex felis.";

	/// <summary>
	/// ContextMenu makes this method callable from the component's menu in the Unity inspector.
	/// </summary>
	[ContextMenu ("Show Message Dialog")]
	public void ShowMessageDialog () {
		MessageDialog content = messageContent.Spawn();
		content.Message = LOREM_IPSUM;
		Dialog dialog = Locator.Get<DialogService> ("popupDialog").NewDialog ();
		// A new GUID gives each dialog its own title, which tells queued dialogs apart.
		dialog.Title = System.Guid.NewGuid ().ToString ();
		dialog.SetBody (content);
		dialog.Show ();
	}

	[ContextMenu ("Enqueue Message Dialog")]
	public void EnqueueMessageDialog () {
		MessageDialog content = messageContent.Spawn();
		content.Message = LOREM_IPSUM;
		Dialog dialog = Locator.Get<DialogService> ("popupDialog").NewDialog ();
		dialog.Title = System.Guid.NewGuid ().ToString ();
		dialog.SetBody (content);
		// Enqueue is used here instead of Show, so this dialog waits its turn in the service's
		// queue.
		dialog.Enqueue ();
	}

	[ContextMenu ("Show Building Info Dialog")]
	public void ShowBuildingDialog () {
		BuildingInfoContent content = buildingInfoContent.Spawn ();
		Dialog dialog = Locator.Get<DialogService> ("popupDialog").NewDialog ();
		// Setup receives the dialog as well as the building, so the content has access to the
		// dialog that hosts it.
		content.Setup (GetRandomBuilding (), dialog);
		dialog.Show ();
	}

	[ContextMenu ("Show Building Upgrade Dialog")]
	public void ShowUpgradeBuildingDialog () {
		BuildingUpgradeContent content = buildingUpgradeContent.Spawn ();
		Dialog dialog = Locator.Get<DialogService> ("popupDialog").NewDialog ();
		// Passing false keeps the building below its top level, so an upgrade always exists to
		// display.
		content.Setup (GetRandomBuilding (false), dialog);
		dialog.Show ();
	}

	Building GetRandomBuilding (bool canReachMaxLevel = true) {
		BuildingType type = BuildingType.Unknown;
		// Integer Random.Range excludes its upper bound, so values 1 to 7 are drawn. Unknown,
		// AlchemyLaboratory and ResearchCenter are redrawn until another type comes up.
		while (type == BuildingType.Unknown || type == BuildingType.AlchemyLaboratory || type == BuildingType.ResearchCenter) {
			type = ((BuildingType)UnityEngine.Random.Range (1, 8));
		}
		// With 5 configured levels the draw gives 0 to 4, or 0 to 3 when canReachMaxLevel is
		// false.
		int level = UnityEngine.Random.Range (0, Singleton<Configuration>.Instance.Buildings.GetConfiguration (type).LevelProperties.Count - (canReachMaxLevel ? 0 : 1));

		Building returnValue;
		if (Singleton<Configuration>.Instance.Buildings.GetConfiguration (type).Function == BuildingFunction.ResourceGenerator) {
			ResourceGeneratorUpgrade upgrade = Singleton<Configuration>.Instance.Buildings.GetConfiguration (type).LevelProperties[level] as ResourceGeneratorUpgrade;
			Resource resource = upgrade.GetAvailableResourcesProduction ()[0];
			// Because the upper bound is exclusive, the +1 allows a completely full store. With a
			// cap of 100 the amount is 0 to 100, or 0 to 99 when canReachMaxLevel is false.
			int maxAmount = canReachMaxLevel ? upgrade.GetStoreCap (resource) + 1 : upgrade.GetStoreCap(resource);
			int amount = UnityEngine.Random.Range (0, maxAmount);
			returnValue = new ResourceGenerator (0, type, level, new int2 (0, 0), false, DateTime.UtcNow, DateTime.UtcNow, resource, DateTime.UtcNow, amount);
		} else {
			// Plain buildings get their level drawn again, from zero up to but not including the
			// level chosen above.
			returnValue = new Building (0, type, UnityEngine.Random.Range (0, level), new int2 (0, 0), false, DateTime.UtcNow, DateTime.UtcNow);
		}

		return returnValue;
	}
}
