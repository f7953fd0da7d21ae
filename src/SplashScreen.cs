/*
 * Plays a timed intro as a chain of stages, then loads the LogIn scene. Update passes the frame
 * time to whichever stage method status holds. Each stage advances one effect and, once it
 * finishes, points status at the next stage. The order is grid slide, frame fade-in, background
 * lightening from black to white, logo fade-in, a three-second hold, logo fade-out, then title
 * flicker and collapse. Start must set status before the first Update, which Unity guarantees. The
 * stages share backColor and the reused counter ctr.
 */
using UnityEngine;

[System.Serializable]
public class SplashScreen : MonoBehaviour {
	
	public GUITexture logo;
	public Transform black;
	public GUITexture grid;
	public GameObject splat;
	public GUITexture title;
	public Material backMat;
	public GUITexture frame;
	public GameObject copy;
    public void Start () {
        // fade in just to fade out.
        Color logoColor = logo.color;
        logoColor.a = 0;
        logo.color = logoColor;
        backColor.a = 255;
        // hide title
        Color frameColor = frame.color;
        frameColor.a = 0;
        frame.color = frameColor;
        Color titleColor = title.color;
        titleColor.a = 0;
        title.color = titleColor;
        copy.SetActive(false);
        splat.SetActive(false);
        backMat.color = backColor = Color.black;
        
        // trigger next stage
        status = ShowGrid;
        
        // init BBM
        Connection.InitBBM();
    }
    
    /// <summary>
    /// Channels are bytes; ShowBack ramps red and copies it into green and blue, so the background
    /// stays grey while it goes from black to white.
    /// </summary>
    private Color32 backColor;
    private System.Action<float> status;
    
    private void ShowGrid (float dT) {
        // move grid to position
        Vector3 position = black.position;
        position.x += dT;
        black.position = position;
        if (black.position.x>3) {
            status = ShowFrame;
        }
    }
    
    private void ShowFrame (float dT) {
        // show frame     
        Color frameColor = frame.color;
        frameColor.a += dT;
        frame.color = frameColor;
        if (frame.color.a>=1) {
            status = ShowBack;
            splat.SetActive(true);
        }
    }
    
    private void ShowBack (float dT) {
        // show back
        backColor.r = (byte)Mathf.Min(backColor.r + dT*250, 255);
        backMat.color =  backColor;
        if (backColor.r>=250) {
            backColor.r = 255;       
            status = ShowLogo;
            copy.SetActive(true);
        }
        // Runs after the snap to 255, so all three channels end exactly white.
        backColor.b = backColor.g = backColor.r;

    }
    
    private void ShowLogo (float dT) {
        Color logoColor = logo.color;
        logoColor.a+=dT;
        logo.color = logoColor;
        if (logo.color.a>=1) {
            logoColor = logo.color;
            logoColor.a=1;
            logo.color = logoColor;
            // Counts only the time the logo has been fully opaque; at over 3 seconds the fade-out
            // begins.
            ctr+=dT;
            if (ctr>3) {
                status = FadeOut;
            }
        }
    }
    
    private void FadeOut (float dT) {
        Color logoColor = logo.color;
        logoColor.a-=dT;
        logo.color = logoColor;
        if (logo.color.a<=0) {
            // Resets ctr so the title timeline in ShowTitle starts from zero.
            ctr = 0;
            audio.Play();
            status = ShowTitle;
        }
    }
    
    private float ctr; // generic counter
    private void ShowTitle (float dT) {
        ctr+=dT;
        if (ctr < 2) {
            Color titleColor = title.color;
            // Random.value lies in 0..1, so the chance of showing the title is ctr*0.5, for
            // example half the frames at ctr 1. Between 2 and 3 seconds the title keeps the last
            // alpha set here.
            titleColor.a = Random.value >= ctr*0.5f ? 0 : 1;
            title.color = titleColor;
        } else if (ctr>3) {
            Vector3 scale = title.transform.localScale;
            // Shrinks at 2 units per second, so a y scale of 1 collapses in half a second.
            scale.y -= dT*2;
            title.transform.localScale = scale;
            if (title.transform.localScale.y<=0) {
                // clear title
                Color titleColor = title.color;
                titleColor.a = 0;
                title.color = titleColor;
                Application.LoadLevel("LogIn");
            }
        }
    }
    
    public void Update () {
        status(Time.deltaTime);
    }
}
