using UnityEngine; 
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;
using Game;


namespace FrameWork
{
/// <summary>
/// 【Attachable Component】 本地化语言处理
/// 1.功能描述
///   	a. 读取language表中的多语言信息
///    	b. 通过 key【int 类型】，初始化text中的字符
/// 2.备注
///   	a. Text类型继承于MaskableGraphic，属于Image类型，本身支持layout render，会通过layout render基础组件，渲染一次，造成多一次DrawCall。
///   	b. TextMesh类型继承于 Mesh，不具备layout render的能力，不会多次渲染。
///   	c. 使用时候，同一时间只能存在一种类型的组件 Text 或者 TextMesh
/// </summary>
public class Localization : MonoBehaviour
{
    public int key;
    private Text _text;
    private TextMesh _mesh;
    private Font _font;
    private static Dictionary<int, string> _langHash;

    void Awake()
    {
        // The bootstrap font is applied once. TextMesh also needs its renderer material swapped to
        // the font's material, or its glyphs will not render with that font.
        _font = ABootStrap.GetInstance<BootStrap>().getFont();
        _text = MonoExtension.Get<UnityEngine.UI.Text>(this);
        _mesh = MonoExtension.Get<UnityEngine.TextMesh>(this);
        if (_font != null)
        {
            if (_mesh != null)
            {
                _mesh.font = _font;
                _mesh.GetComponent<Renderer>().material = _font.material;
            }

            if (_text != null)
            {
                _text.font = _font;
            }
        }
    }

    void Start()
    {
        setLang(key);
    }

    /// <summary>
    /// 刷新字体
    /// </summary>
    /// <param name="langID"></param>
    public void setLang(int langID)
    {
        key = langID;
        string str = Singleton<LanguageManager>.Instance.getLocalization(langID);
        if (_text != null)
        {
            // Table strings store a literal backslash-n, which is turned into a real line break
            // here.
            _text.text = str.Replace("\\n", "\n");
        }
        if (_mesh != null)
        {
            _mesh.text = str.Replace("\\n", "\n");
        }
    }


 
}
}
