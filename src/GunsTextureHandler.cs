using UnityEngine;

/// <summary>
/// Chooses a per-gun handler from _gun at Start. Each gun has its own texture array set in the
/// inspector.
/// </summary>
public class GunsTextureHandler : MonoBehaviour
{
    /// <summary>
    /// This order differs from LevelModel.Weapons, which starts with Knife and calls the pistol
    /// Lugar, so the two enums' integer values do not line up.
    /// </summary>
    public enum Gun
    {
        Pistol,
        Rifle,
        Thompson,
        SMG40,
        MG42,
        Sniper
    };

    public Gun _gun;
	public Material _currentMaterial;

    [Header("Textures")]
    public Texture[] _pistolTextures;

    [Header("Textures")]
    public Texture[] _rifleTextures;

    [Header("Textures")]
    public Texture[] _thompsonTextures;

    [Header("Textures")]
    public Texture[] _SMG42Textures;

    [Header("Textures")]
    public Texture[] _MG42Textures;

    [Header("Textures")]
    public Texture[] _SniperTextures;

    #region "Core Methods"

    void Start()
    {
        switch (_gun)
        {
            case Gun.Pistol:
                PistolTextureHandle();
                break;
            case Gun.Rifle:
                RifleTextureHandle();
                break;
            case Gun.Thompson:
                ThompsonTextureHandle();
                break;
            case Gun.SMG40:
                SMG40TextureHandle();
                break;
            case Gun.MG42:
                MG42TextureHandle();
                break;
            case Gun.Sniper:
                SniperTextureHandle();
                break;
        }
    }
    #endregion

    #region "Texture Methods"
    public void PistolTextureHandle()
    {
    }

    public void RifleTextureHandle()
    {
    }

    public void ThompsonTextureHandle()
    {
    }

    public void SMG40TextureHandle()
    {
    }

    public void MG42TextureHandle()
    {
    }

    public void SniperTextureHandle()
    {
    }
    #endregion

}
