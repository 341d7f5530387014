/*
 * On Start, requests the configured sheet through WWWData, then forwards the result as an
 * OnLoadFinish message and reports done.
 */
using UnityEngine;

public class GoogleSheetLoader : DataLoader {
	public int		googleDriveSheetID;
	public string	googleDriveSheetKey;

	private bool	_isDone;

	void	Start()
	{
		_isDone = false;
		WWWData.RequestReadFromGoogleDrive(googleDriveSheetKey, googleDriveSheetID, delegate (WWWData data) {
			SendMessage("OnLoadFinish", data);
			_isDone = true;
		});
	}

	public override bool isDone()
	{
		return _isDone;
	}
}
