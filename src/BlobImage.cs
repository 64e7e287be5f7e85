/*
 * Stores a record's ID at Bind and hands it to the stored callback on Delete.
 */
using UnityEngine;

public class BlobImage : MonoBehaviour {
	int id;

	System.Action<int> deleteAction;

	public void Bind(BlobRecord m,System.Action<int> action)
    {
        id = m.ID;
		deleteAction = action;
    }

	public void Delete()
    {
		deleteAction?.Invoke(id);
    }
}
