// Stand-in for VoxelBusters Native Plugins: an address book contact, named by the address book demo.
namespace VoxelBusters.NativePlugins
{
	public class AddressBookContact
	{
	}
}
