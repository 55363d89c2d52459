/*
 * Base MonoBehaviour that gives subclasses cached access to their GameObject, Transform and common
 * components. Each property looks up its value on first use and keeps it in a private field. The
 * test is against null, so a missing component is looked up again on every access, and a destroyed
 * one is fetched again because it compares equal to null under Unity's rules.
 */
using UnityEngine;

public class BaseClass : MonoBehaviour {
    #region GameObject
    private GameObject _gc;
    public GameObject gc {
        get {
            if(_gc == null) {
                _gc = gameObject;
            }
            return _gc;
        }
    }
    #endregion

    #region Transform
    private Transform _tc;
    public Transform tc {
        get {
            if(_tc == null) {
                _tc = transform;
            }
            return _tc;
        }
    }
    #endregion

    #region SpriteRenderer
    /// <summary>
    /// Oil, Timer and Monster read sprites and visibility through this property; it is null on
    /// objects without a SpriteRenderer.
    /// </summary>
    private SpriteRenderer _sc;
    public SpriteRenderer sc {
        get {
            if(_sc == null) {
                _sc = GetComponent<SpriteRenderer>();
            }
            return _sc;
        }
    }
    #endregion

    #region TextMesh
    private TextMesh _txt;
    public TextMesh txt {
        get {
            if(_txt == null) {
                _txt = GetComponent<TextMesh>();
            }
            return _txt;
        }
    }
    #endregion

    #region Renderer
    /// <summary>
    /// rc, cm, cc2d and rb2d read the component shortcut properties of Component instead of calling
    /// GetComponent.
    /// </summary>
    private Renderer _rc;
    public Renderer rc {
        get {
            if(_rc == null) {
                _rc = renderer;
            }
            return _rc;
        }
    }
    #endregion

    #region Camera
    private Camera _cm;
    public Camera cm {
        get {
            if(_cm == null) {
                _cm = camera;
            }
            return _cm;
        }
    }
    #endregion

    #region Collider
    /// <summary>
    /// Monster compares raycast hits against this collider so it can ignore itself.
    /// </summary>
    private Collider2D _cc2d;
    public Collider2D cc2d {
        get {
            if(_cc2d == null) {
                _cc2d = collider2D;
            }
            return _cc2d;
        }
    }
    #endregion

    #region BoxCollider2D
    private BoxCollider2D _bcc2d;
    public BoxCollider2D bcc2d {
        get {
            if(_bcc2d == null) {
                _bcc2d = GetComponent<BoxCollider2D>();
            }
            return _bcc2d;
        }
    }
    #endregion

    #region Rigidbody2D
    private Rigidbody2D _rb2d;
    public Rigidbody2D rb2d {
        get {
            if(_rb2d == null) {
                _rb2d = rigidbody2D;
            }
            return _rb2d;
        }
    }
    #endregion

    #region Animator
    private Animator _anim;
    public Animator anim {
        get {
            if(_anim == null) {
                _anim = GetComponent<Animator>();
            }
            return _anim;
        }
    }
    #endregion
}
