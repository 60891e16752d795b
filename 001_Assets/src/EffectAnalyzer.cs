/*
 * Gathers effect profiling statistics in two levels: per Setting.id, then per Setting.Key inside
 * each id. AddEffectBase counts instances per id, creating the record on first sight.
 * AddEffectChild passes a Stopwatch sample to that id's child record for its key, which keeps
 * running sums and averages for START and UPDATE samples.
 */
using System.Collections.Generic;
using System.Diagnostics;
public class EffectAnalyzer {
    /// <summary>
    /// Keyed by Setting.id; SortedList keeps the entries in ascending id order.
    /// </summary>
    private SortedList<uint,EffectBaseAnalyzerData>m_data;
    public EffectAnalyzer() {
        this.m_data=new SortedList<uint,EffectBaseAnalyzerData>();
    }
    public SortedList<uint,EffectBaseAnalyzerData>data {get {return this.m_data;}}
    public void AddEffectBase(EffectBase eb) {
        if(eb==null)
            return;
        uint key=eb.Setting.id;
        if(!this.m_data.ContainsKey(key)) {
            this.m_data[key]=new EffectBaseAnalyzerData(eb);
        }
        // Runs on every call, including the first, so a new record starts at count 1.
        this.m_data[key].AddEffectBase(eb);
    }
    public void AddEffectChild(EffectBase eb,Stopwatch wt,EffectBaseAnalyzerData.STATE stt) {
        if(eb==null)
            return;
        uint key=eb.Setting.id;
        // The id must already be in m_data through AddEffectBase, or the SortedList indexer throws
        // KeyNotFoundException.
        this.m_data[key].AddEffectChild(eb,wt,stt);
    }
}
public class EffectBaseAnalyzerData {
    public enum STATE : byte {
        UPDATE=0x0,
        START,
        LATE_UPDATE}
    ;
    protected long SumUpdateTick;
    protected long SumUpdateTime;
    public uint id;
    public uint count;
    public float AverageUpdateTick;
    public float AverageUpdateTime;
    public string caption;
    public SortedList<ulong,EffectChildAnalyzerData>children;
    public EffectBaseAnalyzerData(EffectBase eb) {
        this.id=eb.Setting.id;
        this.SumUpdateTick=0;
        this.SumUpdateTime=0;
        this.count=0;
        this.AverageUpdateTick=0f;
        this.AverageUpdateTime=0f;
        this.children=new SortedList<ulong,EffectChildAnalyzerData>();
    }
    public void AddEffectBase(EffectBase eb) {
        this.count++;
    }
    public virtual void AddEffectChild(EffectBase eb,System.Diagnostics.Stopwatch wt,STATE stt) {
        // One child record per Setting.Key under this id, created on first use.
        ulong key=eb.Setting.Key;
        if(!this.children.ContainsKey(key)) {
            this.children[key]=new EffectChildAnalyzerData(eb);
        }
        this.children[key].AddEffectChild(eb,wt,stt);
    }
}
public class EffectChildAnalyzerData:EffectBaseAnalyzerData {
    protected long SumStartTick;
    protected long SumStartTime;
    public uint countStart;
    public float AverageStartTick;
    public float AverageStartTime;
    public EffectChildAnalyzerData(EffectBase eb):base(eb) {
        this.caption=EffectSystemData.DebugTypeKey(eb.Setting);
        this.SumStartTick=0;
        this.SumStartTime=0;
        this.countStart=0;
        this.AverageStartTick=0f;
        this.AverageStartTime=0f;
    }
    public override void AddEffectChild(EffectBase eb,System.Diagnostics.Stopwatch wt,STATE stt) {
        // LATE_UPDATE has no case, so those samples create the record but change no totals.
        switch(stt) {
        case STATE.START:
            this.AddEffectChildStart(eb,wt);
            break;
        case STATE.UPDATE:
            this.AddEffectChildUpdate(eb,wt);
            break;
        }
    }
    private void AddEffectChildUpdate(EffectBase eb,System.Diagnostics.Stopwatch wt) {
        // In a child record, count holds the number of UPDATE samples, not AddEffectBase calls.
        this.count++;
        this.SumUpdateTick+=wt.ElapsedTicks;
        // Example: updates of 30 and 50 ticks give SumUpdateTick 80, count 2 and average 40.
        // ElapsedMilliseconds is whole milliseconds, so sub-millisecond samples add 0 to the time
        // sum.
        this.AverageUpdateTick=this.SumUpdateTick/(float)this.count;
        this.SumUpdateTime+=wt.ElapsedMilliseconds;
        this.AverageUpdateTime=this.SumUpdateTime/(float)this.count;
    }
    private void AddEffectChildStart(EffectBase eb,System.Diagnostics.Stopwatch wt) {
        this.countStart++;
        this.SumStartTick+=wt.ElapsedTicks;
        this.AverageStartTick=this.SumStartTick/(float)this.countStart;
        this.SumStartTime+=wt.ElapsedMilliseconds;
        this.AverageStartTime=this.SumStartTime/(float)this.countStart;
    }
}
