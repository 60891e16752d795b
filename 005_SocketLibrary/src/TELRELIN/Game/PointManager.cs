/*
 * Keeps a player's point balances in three DB_POINT_DATA wallets addressed by WalletType, plus
 * per-point records that are loaded separately. PointsAdd and PointsUse mark the data as changed,
 * and PointsSet clears that mark when the balances are overwritten with received data. PointsUse
 * spends across the wallets in WalletType order. As a side effect it records the paid totals it
 * passed and whether they were zero. Most other members are wrappers: the non-free balance sums
 * Ios and Android, the total adds Free, and GetPointCount reads a same-day counter from the loaded
 * records.
 */
namespace TELRELIN.Game
{
  using TELRELIN.Network.Protocols.Structure;
  using System;
  using System.Collections.Generic;
  
  public class PointManager
  {
    /// <summary>
    /// Holds one wallet per WalletType, reached through the indexer by casting the type to byte.
    /// </summary>
    private readonly DB_POINT_DATA[] m_Points = null;

    public DB_POINT_DATA this[WalletType type] { get { return this.m_Points[(byte)type]; } }

    /// <summary>
    /// Set by PointsAdd and by a PointsUse that charges something, and cleared by PointsSet.
    /// </summary>
    private bool m_isDataChanged = false;
    private bool m_isFirstUsingPts = false;
    private long m_PtsPaidPre = 0;

    public System.Collections.Generic.SortedList<uint, DB_POINT_RECORD> m_PointRecords = new System.Collections.Generic.SortedList<uint, Network.Protocols.Structure.DB_POINT_RECORD>();

    #region プロパティ

    /// <summary>
    /// クライアント通知の必要性の有無を返します。
    /// </summary>
    public bool IsDataChanged { get { return this.m_isDataChanged; } }
    public bool IsFirstUsingPts { get { return this.m_isFirstUsingPts; } }
    public long PointsPaidPre { get { return this.m_PtsPaidPre; } }

    #endregion プロパティ

    #region コンストラクタ

    public PointManager()
    {
      this.m_isDataChanged = false;
      this.m_PtsPaidPre = 0;

      this.m_Points = new DB_POINT_DATA[3];
      for (int i = 0; i < this.m_Points.Length; ++i)
      {
        this.m_Points[i] = new DB_POINT_DATA();
        this.m_Points[i].Set(0, 0);
      }
    }

    #endregion コンストラクタ

    /// <summary>
    /// Returns the internal array itself, so a caller's changes alter this manager's balances.
    /// WalletClone instead builds new DB_POINT_DATA objects and fills them through Set.
    /// </summary>
    public DB_POINT_DATA[] WalletAll()
    {
      return this.m_Points;
    }
    public DB_POINT_DATA[] WalletClone()
    {
      DB_POINT_DATA[] pts = new DB_POINT_DATA[this.m_Points.Length];

      for (int i = 0; i < this.m_Points.Length; ++i)
      {
        pts[i] = new DB_POINT_DATA();
        pts[i].Set(this.m_Points[i]);
      }

      return pts;
    }

    /// <summary>
    /// ポイント情報を上書きします。
    /// Sv：なし
    /// Cl：SC_POINT_CHANGE 受信後
    /// </summary>
    /// <param name="points">ポイント情報。</param>
    public void PointsSet(DB_POINT_DATA[] points)
    {
      // Only the first points.Length wallets are overwritten, so the array may be shorter than
      // three but not longer. The change flag is cleared because the balances now match the
      // received data.
      for (int i = 0; i < points.Length; ++i)
      {
        this.m_Points[i].Set(points[i]);
      }

      this.m_isDataChanged = false;
    }
    public long PointsGet(WalletType type)
    {
      return this[type].Get();
    }

    public bool PointsAdd(long ptsAdd, WalletType type)
    {
      // Zero or negative amounts are refused and leave the change flag untouched.
      if (0 >= ptsAdd) { return false; }

      this[type].Add(ptsAdd);
      this.m_isDataChanged = true;

      return true;
    }
    public bool IsPointsEnough(long ptsNeed, bool nonFreeOnly)
    {
      long ptsCurrent = 0;
      // Walks WalletType values from Ios while the byte value stays below 3, skipping Free when
      // nonFreeOnly is set.
      for (WalletType tp = WalletType.Ios; (byte)tp < 3; ++tp)
      {
        if (nonFreeOnly && WalletType.Free == tp) { continue; }

        ptsCurrent += this[tp].Get();
      }

      return (ptsCurrent >= ptsNeed);
    }
    public SortedList<WalletType, long> PointsUse(long ptsNeed, bool nonFreeOnly)
    {
      var paylist = new SortedList<WalletType, long>();

      // When the balance is short, nothing is charged, the flags stay as they were, and the empty
      // list signals the failure.
      if (false == this.IsPointsEnough(ptsNeed, nonFreeOnly)) { return paylist; }
      this.m_isDataChanged = true;

      this.m_PtsPaidPre = 0;
      // Example with nonFreeOnly false: the first wallet holds 30, the second 50, and 60 is
      // needed. The first pays 30 and the need drops to 30, then the second pays 30 and the loop
      // stops. m_PtsPaidPre sums lPtsTotalPaid of the non-free wallets reached, including the one
      // that covers the rest.
      for (WalletType tp = WalletType.Ios; (byte)tp < 3; ++tp)
      {
        var wallet = this[tp];
        if (WalletType.Free != tp) { this.m_PtsPaidPre += wallet.lPtsTotalPaid; }
        else if (nonFreeOnly) { continue; }

        var walletBefore = wallet.Get();
        var walletAfter = wallet.Sub(ptsNeed);

        //得られたPointsに余剰がある、またはギリギリの所で則カツンドクデ終了!!
        if (0 <= walletAfter)
        {
          paylist.Add(tp, ptsNeed);
          break;
        }

        //GoldPointは足りないので足りない分は次のポイントから支払ってもらいましょう
        ptsNeed -= walletBefore;
        paylist.Add(tp, walletBefore);
      }

      // True when none of the visited non-free wallets had any paid total.
      this.m_isFirstUsingPts = (0 == this.m_PtsPaidPre);

      return paylist;
    }

    public void PointsUpdate(DB_POINT_DATA[] points)
    {
      this.PointsSet(points);
    }
    public void AddPoints(long lPoints, WalletType type)
    {
      this.PointsAdd(lPoints, type);
    }
    /// <summary>
    /// 無償でないポイントを返します。
    /// </summary>
    /// <returns></returns>
    public long GetNotFreePoint()
    {
      var ios = this.PointsGet(WalletType.Ios);
      var adr = this.PointsGet(WalletType.Android);

      var pts = (ios + adr);
      return (pts);
    }

    /// <summary>
    /// 無償分+有償分が返ります。
    /// </summary>
    /// <returns>残高。</returns>
    public long GetTotalPoint()
    {
      return (this.GetPointsRemain());
    }

    /// <summary>
    /// 無償分+有償分が返ります。
    /// </summary>
    /// <returns>残高。</returns>
    public long GetPointsRemain()
    {
      return (this.GetNotFreePoint() + this.GetFreePoint());
    }

    /// <summary>
    /// ユーザの「無料分を除いて」始めての課金であるかを返します。
    /// </summary>
    /// <returns></returns>
    public bool IsFirstBilling()
    {
      // Based on the lifetime gains of the Ios and Android wallets, not on their current balance.
      return (0 >= this.GetNonFreePointsGained());
    }

    /// <summary>
    /// 無料分を除いて 累計課金が返ります。
    /// </summary>
    /// <returns></returns>
    public long GetNonFreePointsGained()
    {
      var ios = this[WalletType.Ios].lPtsTotalGain;
      var adr = this[WalletType.Android].lPtsTotalGain;

      var pts = (ios + adr);
      return (pts);
    }

    /// <summary>
    /// 無償分を加算します。
    /// Sv：CServerMethod.Apply_EVENT_RESULT_CODE.RewardPoint、TRANSACTION_DATA.GrantRewardsForCharacter
    /// Cl：なし
    /// </summary>
    /// <param name="lPoints">加算する無償ポイント。</param>
    public void AddFreePoints(long lPoints)
    {
      if (0 < lPoints)
      {
        this.PointsAdd(lPoints, WalletType.Free);
      }
    }

    /// <summary>
    /// チートとかユーザ管理_日本が管理する無償ポイントを返します。
    /// </summary>
    /// <returns></returns>
    public long GetFreePoint()
    {
      return (this.PointsGet(WalletType.Free));
    }

    public System.Collections.Generic.SortedList<WalletType, long> DecPoints(long lPoints, bool nonFreeOnly)
    {
      return this.PointsUse(lPoints, nonFreeOnly);
    }

    /// <summary>
    /// Replaces all records, keyed by their point value, and SortedList.Add throws if two records
    /// share a point.
    /// </summary>
    public void Load(DB_POINT_RECORD[] pointRecords)
    {
      m_PointRecords.Clear();
      for (int i = 0; i < pointRecords.Length; i++)
      {
        m_PointRecords.Add(pointRecords[i].point, pointRecords[i]);
      }
    }
    public int GetPointCount(uint point)
    {
      DB_POINT_RECORD record;
      if (!m_PointRecords.TryGetValue(point, out record))
        return 0;

      // update_time is read as ticks, and a record last updated on a day other than DateTime.Today
      // counts as 0.
      var updateTime = new DateTime(record.update_time);
      if (updateTime.Date != DateTime.Today)
        return 0;
      else
        return record.count;
    }
  }
}
