/*
 * Reply holding vm_now as a public integer field, not a property.
 */
namespace Quarotor.Common.Network
{
	// 仮想通貨の所持数を返します
	public class VMOwnRes
	{
		public int vm_now;
	}
}
