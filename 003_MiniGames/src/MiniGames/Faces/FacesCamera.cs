/*
 * Captures the camera's render texture as 1024 by 1024 sprites and keeps them by name for later
 * lookup. Each capture is also written as a numbered PNG in a Saves folder beside the data path
 * and registered with CreationsManager. The camera runs on CameraClearFlags.Nothing, so its image
 * builds up frame after frame. Clear wipes it with one solid-colour frame, and callers wait on
 * that coroutine before calling SaveFace.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MiniGames.Faces;

namespace MiniGames.Faces {
    public class FacesCamera : MonoBehaviour {
        public struct Face {
            public Sprite sprite;
            public string name;
        }

        public static FacesCamera instance;
        public Camera cam;
        List<Face> _faces = new List<Face>();
        Texture2D _lastFaceTexture;

        void Awake() {
            instance = this;
        }

        IEnumerator Start() {
            yield return null;
            Clear();
        }

        public void SaveFace(string name) {
            Snap();

            // At 250 pixels per unit the 1024-pixel sprite is 4.096 units wide, pivoted at its
            // centre.
            Sprite sprite = Sprite.Create(
                _lastFaceTexture,
                new Rect(0, 0, 1024, 1024),
                new Vector2(0.5f, 0.5f),
                250
            );

            _faces.Add(new Face {
                name = name,
                sprite = sprite
            });

            SavePng();

            // A failure to register is only logged, so the face stays in the list and on disk.
            try {
                CreationsManager.instance.Add(name, sprite);
            }
            catch (System.Exception e) {
                Debug.Log(e.Message);
            }
        }

        void Snap() {
            // ReadPixels copies from whichever RenderTexture is active, so the camera's target is
            // made active first.
            RenderTexture.active = cam.targetTexture;

            _lastFaceTexture = new Texture2D(1024, 1024);
            _lastFaceTexture.filterMode = FilterMode.Bilinear;
            _lastFaceTexture.ReadPixels(new Rect(0, 0, 1024, 1024), 0, 0);
            _lastFaceTexture.Apply();
        }

        public Face GetFace(string drawingFaceData) {
            // Face is a struct, so an unknown name gives a default Face whose sprite and name are
            // null.
            return _faces.Find(x => x.name == drawingFaceData);
        }

        public Coroutine Clear() {
            return StartCoroutine(ClearCr());
        }

        IEnumerator ClearCr() {
            cam.clearFlags = CameraClearFlags.SolidColor;
            yield return null;
            cam.clearFlags = CameraClearFlags.Nothing;
        }

        void SavePng() {
            var imageNum = PlayerPrefsManager.GetInt("ImageNum", 0);

            // The counter is padded to at least four digits, so 12 gives Face_0012.png.
            string filePath = Application.dataPath + "/../Saves/" + "Face_" + imageNum.ToString("000#") + ".png";
            Directory.CreateDirectory(Application.dataPath + "/../Saves/");
            File.WriteAllBytes(filePath, _lastFaceTexture.EncodeToPNG());

            PlayerPrefsManager.SetInt("ImageNum", imageNum + 1);
            PlayerPrefsManager.Save(null);
        }

        void Update() {

        }
    }
}
