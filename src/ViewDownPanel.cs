/*
 * A view that shows itself right after its base Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ViewDownPanel : MonoView<ViewDownPanel>
{
    protected override void Awake ()
	{
        base.Awake();
        Show();
	}
}
