/*
 * The signed-in player's profile: built from server user JSON, always marked online and mutual
 * friend, with setters ProfileUpdated uses after accepted changes.
 */
using UnityEngine;
using LitJson;

public class UserProfileData : ProfileData 
{
  public UserProfileData(JSONObject playerInfo) : base(playerInfo)
  {
    isOnline = true;
    isMutualFriend = true;
  }

  public void UpdateAvatarId(int avatarId)
  {
      this.avatarId = avatarId;
      // Recomputes the image id from the new avatar id and facebookId.
      avatarImageId = GetAvatarImageId(avatarId, facebookId);
  }
  
  public void UpdateBoardStyleId(int boardStyleId)
  {
      this.boardStyleId = boardStyleId;
  }

  public void UpdateUnitStyleId(int unitStyleId)
  {
      this.unitStyleId = unitStyleId;
  }


}
