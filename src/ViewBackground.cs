/*
 * A background view with no behaviour beyond its MonoView base.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewBackground : MonoView<ViewBackground> 
{
}
