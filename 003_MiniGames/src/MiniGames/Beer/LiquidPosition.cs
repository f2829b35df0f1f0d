/*
 * A damped spring on the world z rotation pulls this transform back toward level, so the liquid
 * surface lags and sloshes as the glass tilts. It then slides the local x position between -outer
 * and +outer according to the local tilt, lowered by the cup's padding. Cup measures its fill
 * angle against this rotation.
 */
using UnityEngine;

namespace MiniGames.Beer
{
    public class LiquidPosition : MonoBehaviour
    {
        public Cup cup;
        public float springFactor = 3;
        public float dampingFactor = 3;
        public float smallAngle = 10;

        private float _velocity;
        private float _outerPosition;
        private float _restHeight;

        void Awake()
        {
            _outerPosition = transform.localPosition.x;
            _restHeight = transform.localPosition.y;
        }
        void LateUpdate()
        {

            Vector3 euler = transform.eulerAngles;
            float zAngle = euler.z;
            // Wraps the angle into -180..180, so 350° becomes -10°.
            zAngle = zAngle > 180 ? zAngle - 360 : zAngle;
            zAngle = zAngle < -180 ? zAngle + 360 : zAngle;
            // Spring-damper acceleration, -k * angle - c * velocity. For example, an angle of 10
            // with zero velocity and k = 3 gives -30.
            float accelleration = (-springFactor) * zAngle - dampingFactor * _velocity;
            _velocity += accelleration * Time.deltaTime;

            // The velocity is added to the angle once per frame, with no deltaTime factor.
            euler.z += _velocity;
            transform.eulerAngles = euler;


            float localZAngle = transform.localEulerAngles.z;
            localZAngle = localZAngle > 180 ? localZAngle - 360 : localZAngle;
            localZAngle = localZAngle < -180 ? localZAngle + 360 : localZAngle;
            // Inside ±smallAngle the position is interpolated: a local angle of -10 maps to
            // -outer, 0 to the centre and 10 to +outer. Beyond that range it pins to the side that
            // matches the sign.
            if (Mathf.Abs(localZAngle) < smallAngle)
            {
                transform.localPosition = new Vector2(Mathf.Lerp(-_outerPosition, _outerPosition, (smallAngle + localZAngle) / (2 * smallAngle)), _restHeight) + Vector2.down * cup.padding;
                return;
            }
            else if (localZAngle < 0)
            {
                transform.localPosition = new Vector2(-_outerPosition, _restHeight) + Vector2.down * cup.padding;
                return;
            }
            else
            {
                transform.localPosition = new Vector2(_outerPosition, _restHeight) + Vector2.down * cup.padding;
                return;
            }
        }
    }
}
