public partial class IVDefine {

	// 武器娘製造ラインの状態(サーバのlines[].stateと同じ値)
	public const int IV_CALL_WG_MAKE_STATUS_CLOSED = IVResDefine.WG_MAKE_STAT_CLOSED;					// 閉鎖中
	/// <summary>
	/// Each constant takes its IVResDefine value at compile time, so the two sets stay equal and
	/// can be used as switch case labels.
	/// </summary>
	public const int IV_CALL_WG_MAKE_STATUS_STANDBY = IVResDefine.WG_MAKE_STAT_STANDBY;				// 製造可能
	public const int IV_CALL_WG_MAKE_STATUS_RUNNING = IVResDefine.WG_MAKE_STAT_RUNNING;				// 製造中
	public const int IV_CALL_WG_MAKE_STATUS_COMPLETE = IVResDefine.WG_MAKE_STAT_COMPLETE;				// 製造完了
	public const int IV_CALL_WG_MAKE_STATUS_RUNNING_FAST = IVResDefine.WG_MAKE_STAT_RUNNING_FAST;		// 製造中(高速製造)
	public const int IV_CALL_WG_MAKE_STATUS_RUNNING_LIMITED = IVResDefine.WG_MAKE_STAT_RUNNING_LIMITED;	// 限定製造中
}
