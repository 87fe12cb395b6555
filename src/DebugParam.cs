/*
 * Holds purchase error-simulation flags in a lazily created in-memory singleton. DebugPanel reads
 * them through the getters and changes them through the set methods, so the values start false
 * again when the process restarts.
 */
using UnityEngine;

/** 起動中にセットできるデバック用パラメータ */
class DebugParam
{
	static DebugParam _instance = null;
    public static DebugParam Instance {
		get {
			// Created on first access, so every caller shares one instance.
			if (_instance == null) {
				_instance = new DebugParam();
            }
			return _instance;
        }
    }

	// パラメータ関連
	bool _purchase_faild = false;
	public bool PurchaseFaild {
		get { return _purchase_faild; }
    }

	bool _purchase_pending = false;
	public bool PurchasePending {
		get { return _purchase_pending; }
    }

	bool _retry_get_receipt = false;
	public bool RetryGetReceipt {
		get { return _retry_get_receipt; }
    }

	public void setPurchaseFaild( bool flg ) {
		_purchase_faild = flg;
    }
	public void setPurchasePending( bool flg ) {
		_purchase_pending = flg;
	}
	public void setRetryGetReceipt( bool flg ) {
		_retry_get_receipt = flg;
	}

}
