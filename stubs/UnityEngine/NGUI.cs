// NGUI 的替身：UILabel 设置文字时打印物体名和文字，运行时就能看到屏幕上显示的内容。
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    string mText = "";

    public string text
    {
        get { return mText; }
        set
        {
            mText = value;
            Console.WriteLine("[" + gameObject.name + "] " + value);
        }
    }
}
