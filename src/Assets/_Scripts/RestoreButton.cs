/*
 * Asks Unibiller to restore past transactions and shows a popup saying success or failure when the
 * restore callback fires; the handler is added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestoreButton : MonoBehaviour {

	private const string _success = "RESTORE SUCCESSFUL";
	private const string _failure = "RESTORE FAILED";
	public GameObject _resultPopup;
	public Text _result;

	public void RestorePurchases(){
		Unibiller.restoreTransactions();
	}

	private void ShowPopup(bool success){
		if(success){
			_result.text = _success;
		} else {
			_result.text = _failure;
		}
		_resultPopup.SetActive(true);
	}

	void Awake () {
		Unibiller.onTransactionsRestored += ShowPopup;
	}

	void OnDestroy () {
		Unibiller.onTransactionsRestored -= ShowPopup;
	}
}
