/*
 * Drives the news screen. Open stores the rest positions of the title and menu, shows them, adds
 * one button per non-reserved government entry from PlayerParams, then slides the title in from
 * the left and the menu from the right, each starting 750 units out. Every exit (back button,
 * ChangeScene or a tapped news keyword) goes through Leave. Leave locks the menu so only one
 * slide-out coroutine runs at a time. NewsLeave slides the panels out, hides them, puts them back
 * at rest, clears the lock and, when a MainScreenControll is assigned, destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Client;
using UnityEngine;

/// <summary>
/// ニュース画面
/// </summary>
public class NewsControl : MonoBehaviour
{
	/// <summary>
	/// 見出し
	/// </summary>
	public GameObject m_NewsTitle;
	
	/// <summary>
	/// メニュー全体
	/// </summary>
	public GameObject m_NewsMenu;
	
	/// <summary>
	/// ニュースの一覧
	/// </summary>
	public GameObject m_NewsList;
	
	/// <summary>
	/// ニュースの一覧パネル
	/// </summary>
	public UIPanel m_NewsPanel;
	
	/// <summary>
	/// 見出しの初期位置
	/// </summary>
    private Vector3 m_NewsTitleStartPos;
	
	/// <summary>
	/// メニュー全体の初期位置
	/// </summary>
    private Vector3 m_NewsMenuStartPos;
	
	/// <summary>
	/// メインスクリーンコントロール
	/// </summary>
	public MainScreenControll m_MainScreenControll;
	
	/// <summary>
	/// メニューのロック
	/// </summary>
	private bool m_MenuLock;
	
	/// <summary>
	/// 背景
	/// </summary>
	public UISprite m_Background;
	
	/// <summary>
	/// 背景のマテリアル
	/// </summary>
	protected Material m_BackgroundMat;

	/// <summary>
	/// シーン
	/// </summary>
	public enum Scene
	{
		/// <summary>
		/// メイン
		/// </summary>
		MAIN,
	}
	
	/// <summary>
	/// 現在のシーン
	/// </summary>
	public Scene m_NowScene = Scene.MAIN;
	
	/// <summary>
	/// 移動時間のデルタ値
	/// </summary>
	public float m_fMoveTimeDelta = 0.05f;
	
	/// <summary>
	/// 移動速度
	/// </summary>
	public float m_fMoveSpeed = 0.3f;

	private void Awake()
	{
		if( m_Background != null )
		{
			// The Material constructor makes a copy, so setting the alpha texture changes only
			// this widget's material and not the atlas's shared sprite material.
			m_BackgroundMat = new Material( m_Background.atlas.spriteMaterial );
			m_BackgroundMat.SetTexture( "_AlphaTex", m_Background.atlas.texture );
			m_Background.material = m_BackgroundMat;
		}
	}

	/// <summary>
	/// シーンの変更
	/// </summary>
	/// <param name="pNextWnd">次のウィンドウ</param>
	public	void	ChangeScene( string pNextWnd )
	{
		// MAIN is the only scene, so every call goes through Leave.
		switch( m_NowScene )
		{
		case Scene.MAIN:
			Leave( pNextWnd );	// 対象ウィンドウに切り替え
			break;
		}
	}

	/// <summary>
	/// ボタン押したら対象ウィンドウに切り替え
	/// </summary>
	public	void	TouchBack()
	{
		Leave( "SetWnd" );
	}
	
	/// <summary>
	/// 見出し、メニューの初期位置設定
	/// </summary>
	private void Init()
	{
		// This must run before either animation, because both coroutines and Resume offset from
		// these stored positions.
		m_NewsTitleStartPos = m_NewsTitle.transform.position;
		m_NewsMenuStartPos = m_NewsMenu.transform.position;
	}

	/// <summary>
	/// 見出し、メニューを非表示にして初期位置に戻す
	/// </summary>
	private void Resume()
	{
		m_NewsTitle.SetActive( false );
		m_NewsMenu.SetActive( false );
		
		m_NewsTitle.transform.position = m_NewsTitleStartPos;
		m_NewsMenu.transform.position = m_NewsMenuStartPos;		
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void	Open()
	{
		m_NowScene = Scene.MAIN;		
		Init();
		
		m_NewsTitle.SetActive( true );  // 見出し表示
		m_NewsMenu.SetActive( true );  	// メニュー表示

		LoadNews();	// ニュース情報読込
		
		// NewsOpenコルーチン開始
		StartCoroutine( NewsOpen() );
	}

	/// <summary>
	/// 対象なウィンドウに切り替え
	/// </summary>
	/// <param name="pNextWnd">ウィンドウ名</param>
	private void Leave( string pNextWnd )
	{
		// Repeated taps are ignored while a slide-out runs; only the end of NewsLeave clears the
		// lock.
		if( m_MenuLock ){ return; }
		m_MenuLock = true;
		
		// 指定なウィンドウに切り替えコルーチン開始
		StartCoroutine( NewsLeave( pNextWnd ) );
	}

	/// <summary>
	/// ニュース情報読込
	/// </summary>
	private void LoadNews()
	{
		// NewsBtn.prefab設定
		UnityEngine.Object newsbtn_obj = Resources.Load( "CalraRio/NewsWnd/NewsBtn" );
		int num = 0;
		
		// ユーザーのお知らせリストの取得
		SortedList<long, TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA> news_list = PlayerParams.Instance.m_GovernmentList;
		
		// Values[i] walks entries in ascending key order. Reserved entries are skipped without
		// advancing num, so the shown buttons stay contiguous.
		for( int i = 0; i < news_list.Count;i ++ )
		{
			// 順番に値を参照する
			TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA val = news_list.Values[i];
			if( val.IsReservedId )
			{
				continue;
			}
			
			// NewsBtnSetクラス設定
			GameObject newsbtn_game = UnityEngine.Object.Instantiate( newsbtn_obj ) as GameObject;
			NewsBtnSet newsbtnset = newsbtn_game.GetComponent<NewsBtnSet>();
			
			newsbtnset.transform.parent = m_NewsList.transform;
			// Buttons stack downward 588 units apart by visible index. For example, the third
			// shown entry sits at y = -1176 even if reserved entries came before it.
			newsbtnset.transform.localPosition = new Vector3( 0f, -588 * num, 0f );
			newsbtnset.m_NewsControl = this;
			newsbtnset.SetData( val );
			
			num ++;
		}
	}

	/// <summary>
	/// 対象ウィンドウに切り替え
	/// </summary>
	/// <param name="pUrl">ウィンドウ名</param>
	public void NewsTouch( string pUrl )
	{
		// Known keywords go to in-game windows through Leave. Any other string is passed to
		// OpenURL and gets no slide-out.
		switch( pUrl )
		{
		case "VESTIGES":		// ユニット進化
			Leave( "VestigesWnd" );
			break;
		case "SHOP":			// ショップ
			Leave( "ShopWnd" );
			break;
		case "DRAW":			// 召喚
		case "ACTIVE":		// トピックス
			Leave( "DrawWnd" );
			break;
		case "FRIEND":		// 友達
			Leave( "FriendWnd" );
			break;
		case "SET":			// 設定
			Leave( "SetWnd" );
			break;
		default:				// ちょくせつURLにアクセス
			Application.OpenURL( pUrl );
			break;
		}
	}

	/// <summary>
	/// ニュースのオープン
	/// </summary>
	private IEnumerator NewsOpen()
	{
		Vector3 NewsTitleMoveDis = new Vector3( -750f, 0f, 0f );
		Vector3 NewsMenuMoveDis = new Vector3( 750f, 0f, 0f );

		float fStartTime = Time.time;
		// If m_fMoveSpeed is zero or less, the loop body never runs, the division is never
		// reached, and the panels snap to rest.
		while( Time.time - fStartTime < m_fMoveSpeed )
		{
			// 移動量、見出し、メニュー位置設定
			float fFactor = ( Time.time - fStartTime ) / ( m_fMoveSpeed );
			m_NewsMenu.transform.position = m_NewsMenuStartPos + NewsMenuMoveDis * ( 1.0f - fFactor );	
			m_NewsTitle.transform.position = m_NewsTitleStartPos + NewsTitleMoveDis * ( 1.0f - fFactor );
			
			yield return new WaitForEndOfFrame();
		}

		// The loop exits before the factor reaches 1, so the final positions are set explicitly.
		m_NewsMenu.transform.position = m_NewsMenuStartPos;
		m_NewsTitle.transform.position = m_NewsTitleStartPos;
		yield break;
	}

	/// <summary>
	/// 対象ウィンドウに切り替え
	/// </summary>
	/// <param name="pNextWnd">ウィンドウ名</param>
	private IEnumerator NewsLeave( string pNextWnd )
	{
		Vector3 NewsTitleMoveDis = new Vector3( -750f, 0f, 0f );
		Vector3 NewsMenuMoveDis = new Vector3( 750f, 0f, 0f );

		float fStartTime = Time.time;
		while( Time.time - fStartTime < m_fMoveSpeed )
		{
			// 移動量、見出し、メニュー位置設定
			float fFactor = ( Time.time - fStartTime ) / ( m_fMoveSpeed );
			// This reverses NewsOpen: the offsets grow with the factor, moving the panels out to
			// 750 units from rest.
			m_NewsMenu.transform.position = m_NewsMenuStartPos + NewsMenuMoveDis * fFactor;	
			m_NewsTitle.transform.position = m_NewsTitleStartPos + NewsTitleMoveDis * fFactor;
			
			yield return new WaitForEndOfFrame();
		}

		m_NewsMenu.transform.position = m_NewsMenuStartPos + NewsMenuMoveDis;
		m_NewsTitle.transform.position = m_NewsTitleStartPos + NewsTitleMoveDis;

		// Resume hides both panels and restores their stored positions, so a later Open starts
		// from rest.
		Resume();
		m_MenuLock = false;
		
		// ロード時画面
		if( m_MainScreenControll != null )
		{
			// Without a MainScreenControll, the object stays alive but hidden.
			GameObject.Destroy( this.gameObject );
		}

		yield break;
	}
}
