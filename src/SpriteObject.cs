/*
 * Wraps one Unity GameObject with a SpriteRenderer so game code can place and style it in game
 * coordinates, where y grows downward. Both constructors create the object hidden under the level
 * sprite. The long constructor then applies sprite, parent, layer, order, scale and position and
 * shows it, while the short one leaves that to Start. Each setter updates a cached field and
 * pushes it straight to the transform or renderer. The motion and animation fields are stored by
 * Start but are not read within this class.
 */
using UnityEngine;

public class SpriteObject {
    protected Main main;
    protected int myRes;
    public int time;
    public string status;
    public int version;
    public float speedX;
    public float speedY;
    public float x;
    public float y;
    public int direction;
    public float gravity;
    public float bounce;
    public float width;
    public int liveTime;
    
    public int animStart;
    public int animEnd;
    public int animLoop;
    public int animSpeed;
    public int animTime;
    public int animNr;
    public bool isExplosion;
    
    public bool isActive;
    public GameObject sprite;
    public SpriteRenderer renderer;
    private Vector3 pos;
    private Vector3 scale;
    private Color fadeColor;
    private Vector3 rotation;
    
    public SpriteObject(Main inMain, string inType = "SpriteObject") {
        SpriteObjectStart(inMain, inType);
    }
    
    /// <summary>
    /// Parent is set before scale because SetParent without KeepDir resets localScale, which would
    /// discard the scale. direction follows the sign of inScaleX.
    /// </summary>
    public SpriteObject(Main inMain, string inType, Sprite inSprite, int inX, int inY, Transform inParent = null, string inLayer = null, int inSortingOrder = 0, float inScaleX = 1, float inScaleY = 1, bool inActive = true) {
        SpriteObjectStart(inMain, inType);
        
        if (inSprite != null) SetSprite(inSprite);
        if (inParent != null) SetParent(inParent, false);
        if (inLayer != null) SetLayer(inLayer);
        SetSortingOrder(inSortingOrder);

        if (inScaleX != 1) SetScaleX(inScaleX);
        if (inScaleY != 1) SetScaleY(inScaleY);
        SetPos(inX, inY);
        
        direction = inScaleX < 0 ? -1 : 1;
        
        if (inActive) SetActive(true);
    }

    /// <summary>
    /// The object starts inactive on the Effects sorting layer with the level sprite's reset scale,
    /// so it stays invisible until SetActive or Start.
    /// </summary>
    void SpriteObjectStart(Main inMain, string inType) {
        main = inMain;
        myRes = main.gfx.myRes;
        sprite = new GameObject(inType);
        renderer = sprite.AddComponent<SpriteRenderer>();
        sprite.transform.parent = main.gfx.levelSprite.transform;
        sprite.transform.localScale = main.gfx.resetVector;
        renderer.sortingLayerName = "Effects";
        sprite.SetActive(false);
        pos = new Vector3(1, 1, 1);
        scale = new Vector3(1, 1, 1);
        fadeColor = new Color(1, 1, 1, 1);
        rotation = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Resets the motion and animation fields and shows the sprite. direction follows the sign of
    /// inSpeedX, with 0 counting as right, and sets scale.x to ±1, which overwrites any earlier
    /// scale.
    /// </summary>
    public void Start(float inX, float inY, float inSpeedX = 0, float inSpeedY = 0, int inVersion = 0, string inSorting = "GUI", int inAnimStart = 0, int inAnimEnd = 0, int inLoopLength = 0, int inAnimSpeed = 4, bool inIsExplosion = false, float inGravity = 1, float inBounce = 1, int inLiveTime = 480) {
        status = "run";
        version = inVersion;
        time = 0;
        x = inX;
        y = inY;
        speedX = inSpeedX;
        speedY = inSpeedY;
        width = 0;
        gravity = inGravity;
        bounce = inBounce;
        liveTime = inLiveTime;
        sprite.SetActive(true);
        isActive = true;
        
        animStart = inAnimStart;
        animEnd = inAnimEnd;
        animLoop = inLoopLength;
        animSpeed = inAnimSpeed;
        animTime = 0;
        animNr = animStart;
        isExplosion = inIsExplosion;
        
        if (inSpeedX >= 0) direction = 1;
        else direction = -1;
        
        renderer.sortingLayerName = inSorting;
        
        scale.x = direction * 1;
        scale.y = 1;
        sprite.transform.localScale = scale;
        UpdatePos();
        SetFade(1);
    }

    public void SetSize(float inVal) {
        width = inVal;
    }

    public void SetScaleX(float inVal) {
        scale.x = inVal;
        sprite.transform.localScale = scale;
    }

    public void SetScaleY(float inVal) {
        scale.y = inVal;
        sprite.transform.localScale = scale;
    }

    public void SetScale(float inVal) {
        scale.x = scale.y = inVal;
        sprite.transform.localScale = scale;
    }

    public void SetRotation(int inVal) {
        // The integer remainder keeps the angle within −359..359.
        rotation.z = inVal % 360;
        sprite.transform.localEulerAngles = rotation;
    }
    public float GetRotation() {
        return sprite.transform.localEulerAngles.z;
    }

    /// <summary>
    /// Game y points down while Unity y points up, so y is negated: y 20 becomes local −20.
    /// </summary>
    public void UpdatePos() {
        pos.x = x;
        pos.y = -y;
        sprite.transform.localPosition = pos;
    }

    public void SetPos(float inX, float inY) {
        x = inX;
        y = inY;
        UpdatePos();
    }

    public void SetPosX(float inX) {
        x = inX;
        UpdatePos();
    }

    public void SetCenterPosX(float inX) {
        // Shifts left by half the rendered width divided by myRes, so inX marks the sprite's
        // centre.
        x = inX - renderer.bounds.size.x / 2 / myRes;
        UpdatePos();
    }

    public void SetCenterPos(float inX, float inY) {
        x = inX - renderer.bounds.size.x / 2 / myRes;
        y = inY - renderer.bounds.size.y / 2 / myRes;
        UpdatePos();
    }

    public void SetVisible(bool inVal) {
        renderer.enabled = inVal;
    }

    public void SetPosY(float inY) {
        y = inY;
        UpdatePos();
    }

    public void SetSprite(Sprite inSprite) {
        renderer.sprite = inSprite;
    }

    /// <summary>
    /// The null check lets this be called after Kill without throwing.
    /// </summary>
    public Sprite GetSprite() {
        if (renderer == null) return null;
        return renderer.sprite;
    }

    /// <summary>
    /// Hides the object and moves it back under the level sprite; SetParent also resets its scale.
    /// </summary>
    public void Clear() {
        renderer.sprite = null;
        sprite.SetActive(false);
        SetParent(main.gfx.levelSprite.transform, false);
    }

    /// <summary>
    /// Keeps the renderer's colour and changes only alpha, unlike SetFade, which also resets the
    /// colour to white.
    /// </summary>
    public void SetAlpha(float inAlpha) {
        Color tempColor = renderer.color;
        tempColor.a = inAlpha;
        renderer.color = tempColor;
    }

    /// <summary>
    /// Destroys the GameObject through main. After this only GetSprite can still be called.
    /// </summary>
    public virtual void Kill() {
        main.DestroyGameObject(sprite);
        sprite = null;
        renderer = null;
        main = null;
    }
    
    /// <summary>
    /// Skips the transform write when the direction is unchanged unless inForce is set; any custom
    /// scale.x is replaced by ±1.
    /// </summary>
    public void SetDir(int inDir, bool inForce = false) {
        if (inDir != direction || inForce) {
            direction = inDir;
            scale.x = direction * 1;
            sprite.transform.localScale = scale;
        }
    }
    public void SetActive(bool inVal) {
        sprite.SetActive(inVal);
        isActive = inVal;
    }
    public void SetFade(float inVal) {
        fadeColor.a = inVal;
        renderer.color = fadeColor;
    }

    public void SetLayer(string inName) {
        renderer.sortingLayerName = inName;
    }

    public void SetSortingOrder(int inNr) {
        renderer.sortingOrder = inNr;
    }

    /// <summary>
    /// Resetting localScale does not touch the cached scale, so a later SetScaleX or SetScaleY
    /// re-applies the cached value of the other axis.
    /// </summary>
    public void SetParent(Transform inTransform = null, bool KeepDir = false) {
        sprite.transform.parent = inTransform;
        if (!KeepDir) sprite.transform.localScale = main.gfx.resetVector;
    }

    public Transform GetTransform() {
        return sprite.transform;
    }
}
