#region

using System;
using System.Collections.Generic;

#endregion

/// <summary>
///     Component used to uniquely identify the installation: FB ID and generated install ID
/// </summary>
public class Identity : GameSerializableComponent
{
    private string __facebookId = String.Empty;

    private string __installId;

    #region GameSerializableComponent

    public override string SerializationKey
    {
        get { return "identity"; }
    }

    /// <summary>
    ///     Unique identifier of the installation of the app.
    ///     The getter generates a new one when no prior identifier was serialized for us.
    /// </summary>
    public string InstallId
    {
        get
        {
            // The install ID is created lazily on first read, and through the setter that read
            // also marks the component dirty.
            if (String.IsNullOrEmpty(__installId))
            {
                InstallId = GenerateInstallId();
            }

            return __installId;
        }
        set
        {
            __installId = value;
            MarkDirty();
        }
    }

    /// <summary>
    ///     Unique identifier of the player on facebook, if logged in
    /// </summary>
    public string FacebookId
    {
        get
        {
            // The Facebook ID is captured from the SDK only while it is empty and a user is logged
            // in; after that it is kept even if the user logs out.
            if (String.IsNullOrEmpty(__facebookId) && FB.IsLoggedIn)
            {
                FacebookId = FB.UserId;
            }

            return __facebookId;
        }
        set
        {
            __facebookId = value;
            MarkDirty();
        }
    }

    public override Dictionary<string, object> Serialize()
    {
        var data = new Dictionary<string, object>();
        // The property getters are used here, not the fields, so serializing can itself create the
        // install ID or capture the Facebook ID.
        data["InstallId"] = InstallId;
        data["FacebookId"] = FacebookId;

        return data;
    }

    public override void Deserialize(Dictionary<string, object> serialized)
    {
        if (serialized.ContainsKey("InstallId"))
        {
            // Fields are set directly so that loading does not mark the component dirty.
            __installId = serialized["InstallId"] as string;
        }

        if (serialized.ContainsKey("FacebookId"))
        {
            __facebookId = serialized["FacebookId"] as string;
        }
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        Deserialize(serialized);
    }

    #endregion

    private string GenerateInstallId()
    {
        return Guid.NewGuid().ToString();
    }
}
