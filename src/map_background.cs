/*
 * Map background image that works out its own visibility from an optional place and a target
 * dimension. Its component lookups and corner positions are computed on first use and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class map_background : MonoBehaviour
{
    private RectTransform _rectTransform;
    private Vector3[] _corners;
    private IEnumerable<float> _poses;
    private RawImage _rawImage;

    public data_place_element place = null;
    public Dimension_Type target_Dimension;

    public RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();

            return _rectTransform;
        }
    }

    private Vector3[] corners
    {
        get
        {
            // World corners are read once and cached, so a later move or resize of the rect is not
            // reflected.
            if (_corners == null)
            {
                _corners = new Vector3[4];
                rectTransform.GetWorldCorners(_corners);
            }

            return _corners;
        }
    }

    public IEnumerable<float> poses
    {
        get
        {
            // Deferred LINQ over the cached array: each enumeration yields the four corner x
            // values.
            if (_poses == null)
                _poses = corners.Select(corner => corner.x);

            return _poses;
        }
    }

    public RawImage rawImage
    {
        get
        {
            if (_rawImage == null)
                _rawImage = GetComponent<RawImage>();

            return _rawImage;
        }
    }

    public bool visible
    {
        get
        {
            // A null place counts as visible, leaving only the dimension check. Reading this
            // property also enables or disables the RawImage as a side effect.
            bool isVisible = (place == null || place.isVisible) && player.ins.dimension.is_in_target_dimension(target_Dimension);
            rawImage.enabled = isVisible;
            return isVisible;
        }
    }
}
