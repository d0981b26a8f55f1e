/// <summary>
/// 마법의 수레바퀴
/// </summary>
public class WheelOfDestiny {

    /// <summary>
    /// Only the Current setter sets this flag.
    /// </summary>
    bool mReceived = false;     // Received 1 time at least

    int max         = 0;
    int current     = 0;

    /// <summary>
    /// 마법의 수레바퀴 랭크의 유저 수량
    /// </summary>
    public int rank { get; set; }
    /// <summary>
    /// Set together with rank by SetRank from a server reply.
    /// </summary>
    public int totalUser { get; set; }
    public int buyCharacterCount { get; set; }



    public int Max { 
        get { return max; } 
        set { max = value; }
    }
    public int Current {
        get { return current; }
        set { current = value; 
              // The first assignment marks the data as received, which the UI checks before
              // showing the wheel.
              if( mReceived == false ) {
                  mReceived = true;
              }
        }
    }

    // ---------------------------------------------------
    // Status
    // ---------------------------------------------------
    public bool isReceived {
        get { return mReceived; }
    }

    public float ratio {
        // A max of zero or less yields 0 instead of dividing by it; for example, current 3 and max
        // 12 give 0.25.
        get { return instance.max <= 0 ? 0 : ((float)instance.current / (float)instance.max); }
    }

    public void SetRank( System.Collections.Hashtable data )
    {
        // Values are unboxed as long and then narrowed to int, so a missing key or a differently
        // typed value throws.
        totalUser           = (int)(long)data["totalUser"];
        buyCharacterCount   = (int)(long)data["buyCharacterCount"];
        rank                = (int)(long)data["rank"];
    }


    private static WheelOfDestiny _instance = null;
    public static WheelOfDestiny instance
    {
        get
        {
            if( _instance == null ) {
                // Created on first access, and the private constructor makes this property the
                // only way to obtain one.
                _instance = new WheelOfDestiny();
            }
            return _instance;
        }
    }
    private WheelOfDestiny() {}
}
