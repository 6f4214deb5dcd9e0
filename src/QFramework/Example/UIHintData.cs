/*
 * Holds text, audio, isShowIcon (default true) and time (default -1) for a hint panel.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIHintData : UIPanelData
	{
		public string txt;
        public string audio;
        public bool isShowIcon=true;
        public float time=-1;
    }
}
