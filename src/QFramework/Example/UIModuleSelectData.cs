/*
 * Empty open data type for the module selection panel.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIModuleSelectData : UIPanelData
	{
	}
}
