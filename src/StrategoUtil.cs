/*
 * Static helpers shared across the game: player colour names, spawning unit prefabs from pooled
 * resource paths, rank labels, mapping between square numbers and a grid ten wide, formatting
 * durations for display and analytics, and choosing or reading level terrain from scene names. The
 * methods keep no state. The rank-dependent helpers read GameModel's TenIsHighestRank, and GetUnit
 * reads the profile's unit style.
 */
using UnityEngine;

public class StrategoUtil
{
    //----------------------------
    //---- PLAYER
    //----------------------------
    
    public static string GetColorString ( int player )
    {
        // Player 1 is red; every other id, including 0, is blue.
        return( player == 1 ? "red" : "blue" );
    }
    
    
    
    //----------------------------
    //---- LOADING ASSETS
    //----------------------------
    
    public static GameObject GetUnit ( int rank , string color = "red" , bool fieldUnit = true )
    {
        // The path is built as Units/, then Field/ or Animation/, then a style folder, then the
        // rank's prefab name, giving for example Units/Field/<style>/UnitScout_2 for rank 2.
        string path = "Units/";

        if ( fieldUnit ) {
            path += "Field/";
        } else {
            path += "Animation/";
        }

		// The tutorial without a loaded profile uses a fixed style folder; otherwise the profile's
		// unitStyleId names the folder.
		if(GameModel.Instance.IsTutorial && MultiplayerManager.Profiles.UserProfileData == null) {
			path += "229/";
		} else {
	        path = path + MultiplayerManager.Profiles.UserProfileData.unitStyleId + "/";
		}
        
        switch ( rank )
        {
            case 1:  path += "UnitSpy_1"; break;
            case 2:  path += "UnitScout_2"; break;
            case 3:  path += "UnitMiner_3"; break;
            case 4:  path += "UnitSergeant_4"; break;
            case 5:  path += "UnitLieutenant_5"; break;
            case 6:  path += "UnitCaptain_6"; break;
            case 7:  path += "UnitMajor_7"; break;
            case 8:  path += "UnitColonel_8"; break;
            case 9: path += "UnitGeneral_9"; break;
            case 10: path += "UnitMarshal_10"; break;
            case 11: path += "UnitBomb_11"; break;
            case 0:  path += "UnitFlag_12"; break;
            // An unknown rank only logs an error, so the spawn is still attempted with a path that
            // ends at the style folder.
            default: Debug.LogError("ResourcePool; GetFieldUnit; could not find unit path for " + rank); break;
        }
               
        GameObject unit = ResourcePool.Instance.Spawn( path );
        
        // Rank and skin are set only when the spawned prefab has these components somewhere in its
        // hierarchy.
        UnitScript script = unit.GetComponentInChildren<UnitScript>();
        if ( script ) {
            script.SetRank( rank );
        }
        
        
        UnitAnimationScript animationScript = unit.GetComponentInChildren<UnitAnimationScript>();
        if ( animationScript ) {
            animationScript.SetSkin( color );

        }
       
        return unit;
    }
    
    //----------------------------
    //---- UI HELPERS
    //----------------------------

	public static string GetRankLabel ( int rank )
	{
		string result = string.Empty;

		switch ( rank )
		{
			case 11:
				result = LanguageManager.Instance.GetText("RANK_LABEL_BOMB"); 
				break;
			case 0:
                result = LanguageManager.Instance.GetText("RANK_LABEL_FLAG");
				break;
			case 1:
                result = LanguageManager.Instance.GetText("RANK_LABEL_SPY");			
				break;
			default:

			   // Numbered ranks are mirrored unless ten is the highest rank: rank 2 becomes 9 and
			   // rank 10 becomes 1.
			   if(!GameModel.Instance.TenIsHighestRank) {
					rank = 11 - rank;
				}
				
			   result = rank.ToString();
                
               break;

		}
		return result;
	}
    
    //----------------------------
    //---- POSITIONING / GRID
    //----------------------------
    
    public static int GetXFromSquare ( int square )
    {
        // Squares are numbered row by row, ten per row: square 47 is x 7, y 4, and GetSquare(7, 4)
        // gives 47 again.
        return square % 10;
    }
    
    public static int GetYFromSquare ( int square )
    {
        return Mathf.FloorToInt( square / 10f );
    }
    
    public static int GetSquare ( int gridX , int gridY )
    {
        return gridY * 10 + gridX;
    }

	// Format timeSpan to string
	public static string GetTimeString ( int timeSpan , bool minutesOnly = false )
	{
        // Hours are not wrapped, so 100 hours prints as 100; 3725 s gives 01:02:05.
        int hours = Mathf.FloorToInt(timeSpan / 3600f);
        string hoursString = (hours < 10 ? "0" + hours : string.Empty + hours);
				
		int minutes = Mathf.FloorToInt( timeSpan / 60f );
		minutes = minutes % 60;
		string minutesString = ( minutes < 10 ? "0" + minutes : string.Empty + minutes );
		
		int seconds = timeSpan % 60;
		string secondsString = ( seconds < 10 ? "0" + seconds : string.Empty + seconds );

		// Hours are dropped only when minutesOnly is set and there are none, so 125 s gives 02:05.
		if(minutesOnly && hoursString == "00") {
			return minutesString + ":" + secondsString;
		} else {
			return hoursString + ":" + minutesString + ":" + secondsString;
		}
	}

    public static string GetDifficultyString(int difficulty) {
        string result = string.Empty;

        // Any value other than 1 or 2 is treated as Hard.
        if (difficulty == 1) {
            result = "Easy";
        } else if (difficulty == 2) {
            result = "Normal";
        } else {
            result = "Hard";
        }

        return result;
    }



    //----------------------------
    //---- ANALYTICS STUFF
    //----------------------------
    public static string GetAnalyticsTimeString ( int timeSpan )
    {
        // Each test is at least on a floored value. 7200 s gives between2HourAnd5Hour, 5400 s
        // gives between1HourAnd2Hour, 90 s gives between1MinAnd5Min, and 59 s gives within1min.
        int hours = Mathf.FloorToInt(timeSpan / 3600f);
        if ( hours >= 5) { return "moreThan5hour"; }
        if ( hours >= 2) { return "between2HourAnd5Hour"; }
        if ( hours >= 1) { return "between1HourAnd2Hour"; }

        
        
        
                
        // Under an hour the buckets go by whole minutes: 1800 s is between30MinAnd1Hour and 299 s
        // is between1MinAnd5Min.
        int minutes = Mathf.FloorToInt( timeSpan / 60f );
		        
        if ( minutes >= 30) { return "between30MinAnd1Hour"; }
        if ( minutes >= 20) { return "between20MinAnd30Min"; }
        if ( minutes >= 10) { return "between10MinAnd20Min"; }
        if ( minutes >= 5) { return "between5MinAnd10Min"; }
        if ( minutes >= 1) { return "between1MinAnd5Min"; }
        
        return "within1min";

	}

    //----------------------------
    //---- MULTIPLAYER LEVEL
    //----------------------------
    public static string GetLevelTerrain()
    {
        string result;
        string levelName = Application.loadedLevelName;

        // Campaign scenes are mapped by exact name. Other scenes are matched by substring, GRASS
        // before SNOW, and anything else counts as DESERT.
        switch (levelName) {
            case "Campaign_2" : result = "DESERT"; break;
            case "Campaign_3" : result = "DESERT"; break;
            case "Campaign_8" : result = "DESERT"; break;
            case "Campaign_9" : result = "DESERT"; break;
            case "Campaign_4" : result = "SNOW"; break;
            case "Campaign_5" : result = "SNOW"; break;
            case "Campaign_0" : result = "GRASS"; break;
            case "Campaign_1" : result = "GRASS"; break;
            case "Campaign_6" : result = "GRASS"; break;
            case "Campaign_7" : result = "GRASS"; break;
            default:
                 if (levelName.Contains("GRASS")) {
                    result = "GRASS";
                 }
                 else if (levelName.Contains("SNOW")) {
                    result = "SNOW";
                 }
                 else {
                    result = "DESERT";
                 }
                 break;
        }

        return result;
    }

    public static string GetRandomLevelName(string levelType) {
        string levelName = levelType;
        // The int overload of Random.Range excludes its maximum, so 0, 1 and 2 are equally likely,
        // and the chosen prefix is one that GetLevelTerrain's substring match can read back.
        int i = UnityEngine.Random.Range(0, 3);
        if (i == 0) {
            levelName = "DESERT" + levelName;
        }
        else if (i == 1) {
            levelName = "SNOW" + levelName;
        }
        else {
            levelName = "GRASS" + levelName;
        }
        return levelName;
    }
    
}
