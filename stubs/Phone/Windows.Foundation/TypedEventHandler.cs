// Stand-in for Windows.Foundation.TypedEventHandler (the delegate of the Geolocator events).
namespace Windows.Foundation
{
	public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}
