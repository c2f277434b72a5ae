using UnityEngine;
using UnityEngine.UI;

// UIMgr가 쌓고 내리는 페이지(메인 페이지와 팝업)의 바탕
[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(GraphicRaycaster))]
public class UIPage : MonoBehaviour
{
    public bool registered = false;
    public Canvas canvas;

    protected virtual void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    protected virtual void Start()
    {
    }

    // 뒤로가기 처리는 각 페이지가 맡음
    protected virtual void Update()
    {
    }

    // 위의 페이지가 닫혀 다시 맨위가 되었을 때
    public virtual void Focused()
    {
    }
}
