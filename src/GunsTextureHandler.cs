/*
 * On Start, this applies one texture to a material, chosen by which of six guns the component is
 * set to. The gun's enum number is appended to MyGameConstants.textureEquipped to form a
 * PlayerPrefs key. The number stored under that key (default 0) picks an entry from that gun's
 * texture array. Each handler is public and can be called again later.
 */
using UnityEngine;

public class GunsTextureHandler : MonoBehaviour
{
    /// <summary>
    /// The enum order sets the number appended to the pref key: Pistol is 0 and Sniper is 5.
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
	/// <summary>
	/// Setting mainTexture changes this material on every renderer that shares it.
	/// </summary>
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
        // A stored value of 2 selects _pistolTextures[2], so each array needs an entry for every
        // index that can be saved.
        _currentMaterial.mainTexture = _pistolTextures[PlayerPrefs.GetInt(MyGameConstants.textureEquipped + (int)Gun.Pistol, 0)];
    }

    public void RifleTextureHandle()
    {
        _currentMaterial.mainTexture = _rifleTextures[PlayerPrefs.GetInt(MyGameConstants.textureEquipped + (int)Gun.Rifle, 0)];
    }

    public void ThompsonTextureHandle()
    {
        _currentMaterial.mainTexture = _thompsonTextures[PlayerPrefs.GetInt(MyGameConstants.textureEquipped + (int)Gun.Thompson, 0)];
    }

    public void SMG40TextureHandle()
    {
        // SMG40 reads from _SMG42Textures, using key suffix 3.
        _currentMaterial.mainTexture = _SMG42Textures[PlayerPrefs.GetInt(MyGameConstants.textureEquipped + (int)Gun.SMG40, 0)];
    }

    public void MG42TextureHandle()
    {
        _currentMaterial.mainTexture = _MG42Textures[PlayerPrefs.GetInt(MyGameConstants.textureEquipped + (int)Gun.MG42, 0)];
    }

    public void SniperTextureHandle()
    {
        _currentMaterial.mainTexture = _SniperTextures[PlayerPrefs.GetInt(MyGameConstants.textureEquipped + (int)Gun.Sniper, 0)];
    }
    #endregion

}
