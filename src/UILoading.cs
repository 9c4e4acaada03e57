/*
 * The loading page. It shows the loading progress while the data tables and then the sounds load
 * as coroutines on LoadingMgr. When all is loaded it marks the scene loaded and the tables ready
 * (judging the server's data now if the login reply came first), then starts the game scene: the
 * objects that the game finds by name and its one GameInit object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 页面：加载
/// </summary>
public class UILoading : UIPage
{
    private Slider m_Progress;
    private Text m_ProgressText;
    private int m_Loaded;
    private int m_Total;

    public UILoading() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UILoading";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        m_Progress = RegistCompent<Slider>("progress");
        m_ProgressText = RegistCompent<Text>("progress/Text");
    }

    public override void Active()
    {
        base.Active();
        LoadingMgr.Inst.StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        Game.TableMgr tableMgr = Game.TableMgr.GetInstance();
        m_Loaded = 0;
        m_Total = tableMgr.TableNameList.Length;
        ShowProgress();
        yield return LoadingMgr.Inst.StartCoroutine(tableMgr.LoadTables(OnLoaded));
        m_Total += tableMgr.GetSoundDescList().Count;
        yield return LoadingMgr.Inst.StartCoroutine(SoundMgr.GetInstance().LoadMusic(OnLoaded));

        LoadingMgr.Inst.IsLoadCompleteScene = true;
        ServerMgr server = ServerMgr.GetInstance();
        server.IsLoadingTables = true;
        if (!server.IsJudgeData && server.LoginData != null)
        {
            server.IsJudgeData = true;
            server.JudgeServerData();
        }
        StartGameScene();
    }

    // The game scene: the objects that its code finds by name, then its bootstrap GameInit.
    private void StartGameScene()
    {
        new GameObject("Camera", typeof(Camera));
        new GameObject("Light", typeof(Light));
        new GameObject("NewCarRoot");
        new GameObject("GameInit").AddComponent<GameInit>();
    }

    private void OnLoaded()
    {
        m_Loaded++;
        ShowProgress();
    }

    private void ShowProgress()
    {
        float progress = m_Total > 0 ? Mathf.Min(1f, (float)m_Loaded / m_Total) : 1f;
        m_Progress.value = progress;
        m_ProgressText.text = (int)(progress * 100) + "%";
    }
}
