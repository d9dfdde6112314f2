/*
 * Steps through up to five winning paylines after a spin, drawing a line through each payline's
 * symbols, boxing the matching ones and playing their win animations through the shared pool.
 * ShowPaylines sets timers and state and rebuilds the line. FixedUpdate then animates line colour
 * and width each physics step and, each time the timer passes the gap, moves to the next match and
 * starts GeneratePayline for it. Ending, either after one pass or through StopPaylineDisplay or
 * NoPaylinesToDisplay, clears the lines and raises SpinCompleted. The pool is fetched lazily by
 * SetPool, so it must run before any pool call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine;

public class PaylineGeneration : MonoBehaviour {

    public bool isShowingPaylines { get; private set; }
    /// <summary>
    /// True loops the matches endlessly; false ends the display after one pass. Set by
    /// SetNormalSpin and SetFreeAutoSpinMode.
    /// </summary>
    private bool repeatPaylineGeneration;
    public Camera cam;
    private Vector3[] currentPaylineSymbolsPos;

    public GameObject[] boxSprites;
    private VectorLine line;
    private Vector2[] linePoints;
    public float symbolWidth;
    public Material lineMat;
    public Material boxMat;
    public float lineWidthConstant;
    private float lineWidth;
    public AnimationCurve lineWidthCurve;
    public AnimationCurve hueCurve;
    private float animationTimer;
    private int currentMatchDataIndex;

    private float paylinesTimeGap;
    private float paylineTimer;

    private List<VectorLine> lines = new List<VectorLine>();

    /// <summary>
    /// Number of matches cycled, clamped to 0–5 in ShowPaylines; for example, 8 matches gives 5 and
    /// 3 matches gives 3.
    /// </summary>
    int maxPaylineDisplay = 5;
	private PoolManager pool;

    public void InitializeLines()
    {
        var columnCount = Model.Machine.SlotMachineBase.columnCount;
        currentPaylineSymbolsPos = new Vector3[columnCount];

        // Two extra points let the line run half a symbol past the first and last columns; 5
        // columns give 7 points.
        linePoints = new Vector2[columnCount + 2];
        line = new VectorLine("Payline", linePoints, lineMat, lineWidthConstant, LineType.Continuous, Joins.Weld);
        line.active = false;
        lines.Add(line);
    }

    public void DisableLines()
    {
        foreach (VectorLine l in lines)
        {
            // Only the current line field is passed by reference; the other list entries use the
            // non-ref destroy call.
            if (l == line)
            {
                VectorLine.Destroy(ref line);
            }
            else
            {
                VectorLine.DestroyPointsWithoutRef(l);
            }
        }
        lines.Clear();
        for (int i = 0; i < boxSprites.Length; i++)
        {
            boxSprites[i].SetActive(false);
        }
    }

    private void EnableLines()
    {
        DisableLines();
        InitializeLines();
    }

    public void ShowPaylines()
    {
		SetPool ();
        // Starts at -1 so that the first increment in FixedUpdate selects match 0.
        currentMatchDataIndex = -1;
        if (Model.Machine.SlotMachineBase.matchData.Count == 0)
        {
            NoPaylinesToDisplay();
            return;
        }
        var currState = GameController.ControllerInstance.GameStates;
        maxPaylineDisplay = (Mathf.Clamp(Model.Machine.SlotMachineBase.matchData.Count, 0, 5));
        if (currState == GameStatesTypes.AutoSpin || currState == GameStatesTypes.FreeSpin)
        {
            if(Game.SlotGame.Server.PlayerLocalData.FastSpin)
                paylineTimer = 0.4f;
            else
                paylineTimer = 1.9f;
        }
        else
            paylineTimer = 1.9f;
        // The timer starts just 0.1 below the gap, so the first payline appears almost at once.
        // After that the timer resets to 0, so each payline shows for 2.0 s, or 0.5 s with fast
        // spin during auto or free spins.
        paylinesTimeGap = paylineTimer + 0.1f;
        Audiomanager.Audio.symbolMatchingSound();
        EnableLines();
        currentMatchDataIndex = -1;
        isShowingPaylines = true;
        GameController.ControllerInstance.spinStates = SpinStatesTypes.DisplayingPaylines;
    }

    public void NoPaylinesToDisplay()
    {
        isShowingPaylines = false;
        DisableLines();
        EventManager.SpinCompleted();
    }

    IEnumerator GeneratePayline(int matchDataIndex)
    {
        // Waits one frame and then rechecks isShowingPaylines, since the display may have been
        // stopped in the meantime.
        yield return null;
        if (isShowingPaylines)
        {
            int paylineNumber = Model.Machine.SlotMachineBase.matchData[matchDataIndex].paylineNumber;

            for (int i = 0; i < currentPaylineSymbolsPos.Length; i++)
            {
                // PaylineGroup maps a payline and column to an index into the visible symbol
                // positions and the pool.
                currentPaylineSymbolsPos[i] = ReelSpinningManager.visibleSymbolsPosition[Model.Machine.SlotMachineBase.PaylineGroup[paylineNumber, i]];
                if (Model.Machine.SlotMachineBase.matchData[matchDataIndex].matching[i])
                {
                    GameController.ControllerInstance.PlaySymbolWinAnim(Model.Machine.SlotMachineBase.PaylineGroup[paylineNumber, i], i, paylineNumber);
                }
            }
            CreateLine();
            CreateBox(matchDataIndex);
        }
	}

    private void StopAnimation(int matchDataIndex)
    {
		
		// -1 means nothing has been shown yet. Animation stops on every symbol of the payline, not
		// only on the matching ones.
		if (isShowingPaylines && matchDataIndex != -1)
		{
        	int paylineNumber = Model.Machine.SlotMachineBase.matchData[matchDataIndex].paylineNumber;

	        for (int i = 0; i < currentPaylineSymbolsPos.Length; i++)
	        {
	            int index = Model.Machine.SlotMachineBase.PaylineGroup[paylineNumber, i];
				pool.StopAnimation(index);
			}
		}
        
	}

    public void SetFreeAutoSpinMode()
    {
        repeatPaylineGeneration = false;
    }

    public void SetNormalSpin()
    {
        repeatPaylineGeneration = true;
    }

    public void StopPaylineDisplay()
    {
		SetPool ();
		pool.StopAllAnimation ();
        isShowingPaylines = false;
        DisableLines();
        EventManager.SpinCompleted();
    }

    void FixedUpdate()
    {
        if (isShowingPaylines && line != null)
        {
			try {
				animationTimer += Time.fixedDeltaTime;

				float hue = hueCurve.Evaluate(animationTimer * 0.1f);
				int r, g, b;
				HsvToRgb(hue * 360.0f, 1.0f, 1.0f, out r, out g, out b);
				// HsvToRgb returns 0–255 integers, so dividing by 255 gives Unity's 0–1 components
				// with alpha 1.
				boxMat.SetColor("_Color", new Color(r, g, b, 255) / 255);
				lineMat.SetColor("_Color", new Color(r, g, b, 255) / 255);

				lineWidth = lineWidthCurve.Evaluate(animationTimer) * lineWidthConstant;
				line.lineWidth = lineWidth;

				line.Draw();

				paylineTimer += Time.deltaTime;
				if (paylineTimer > paylinesTimeGap) {
					currentMatchDataIndex++;
					// Stops the previous payline, wrapping at zero. With maxPaylineDisplay 3,
					// index 0 stops 2, 1 stops 0, and 2 stops 1.
					StopAnimation(((currentMatchDataIndex == 0) ? (maxPaylineDisplay - 1) : (currentMatchDataIndex - 1)));
					// Reaching maxPaylineDisplay ends a pass: the display either stops or wraps
					// back to match 0.
					if (currentMatchDataIndex == maxPaylineDisplay) {
						if (!repeatPaylineGeneration) {
							StopPaylineDisplay ();
							return;
						} else {
							currentMatchDataIndex = 0;
						}
					}

					paylineTimer = 0;
					// Dulls every grid symbol so that only the next payline's winners animate.
					for (int i = 0; i < (Model.Machine.SlotMachineBase.columnCount * Model.Machine.SlotMachineBase.rowCount); i++) {
						pool.DullSymbol (i);
					}
					StartCoroutine (GeneratePayline (currentMatchDataIndex));
				}
			} catch (Exception e) {
				Game.SlotGame.Server.HttpAPI.ReportClientBug ("Payline Hang Error", e.Message + " ######### " + e.StackTrace + " ######## " + e.InnerException);
				StopPaylineDisplay ();
			}
        }

	}

    void CreateBox(int matchDataIndex)
    {
        for (int i = 0; i < boxSprites.Length; i++)
        {
            boxSprites[i].SetActive(false);
        }
        for (int i = 0; i < Model.Machine.SlotMachineBase.columnCount; i++)
        {
            if (Model.Machine.SlotMachineBase.matchData[matchDataIndex].matching[i])
            {
                // boxSprites is indexed by column, so it needs at least columnCount entries.
                boxSprites[i].transform.position = currentPaylineSymbolsPos[i];
                boxSprites[i].SetActive(true);
            }
        }
    }

    void CreateLine()
    {
        // The end points are offset half a symbolWidth outward in world space before being
        // converted to screen space.
        linePoints[0] = cam.WorldToScreenPoint(currentPaylineSymbolsPos[0] - (Vector3.right * symbolWidth / 2));
        linePoints[linePoints.Length - 1] = cam.WorldToScreenPoint(currentPaylineSymbolsPos[currentPaylineSymbolsPos.Length - 1] + (Vector3.right * symbolWidth / 2));
        for (int i = 1; i < linePoints.Length - 1; i++)
        {
            linePoints[i] = cam.WorldToScreenPoint(currentPaylineSymbolsPos[i - 1]);
        }
        line.AddNormals();
        line.Draw();
        line.active = true;
    }

	private void SetPool()
	{
		if (pool == null) {
			pool = GameController.ControllerInstance.pool;
		}
	}

	/// <summary>
	/// Converts hue in degrees with saturation and value in 0–1 to 0–255 channels. For example,
	/// h=90 gives hf=1.5, sector 1 and f=0.5, so pv=0 and qv=0.5. That yields R=0.5, G=1, B=0,
	/// which becomes (127, 255, 0).
	/// </summary>
	void HsvToRgb(float h, float S, float V, out int r, out int g, out int b)
	{
		float H = h;
		while (H < 0) { H += 360; };
		while (H >= 360) { H -= 360; };
		float R, G, B;
		if (V <= 0)
		{ R = G = B = 0; }
		else if (S <= 0)
		{
			R = G = B = V;
		}
		else
		{
			float hf = H / 60.0f;
			// The sector 0–5 picks which channel is full, rising or falling. Cases 6 and -1 repeat
			// sectors 0 and 5.
			int i = (int)Mathf.Floor(hf);
			float f = hf - i;
			float pv = V * (1 - S);
			float qv = V * (1 - S * f);
			float tv = V * (1 - S * (1 - f));
			switch (i)
			{

                // Red is the dominant color

			    case 0:
				    R = V;
				    G = tv;
				    B = pv;
				    break;

                // Green is the dominant color

			    case 1:
				    R = qv;
				    G = V;
				    B = pv;
				    break;
			    case 2:
				    R = pv;
				    G = V;
				    B = tv;
				    break;

                // Blue is the dominant color

			    case 3:
				    R = pv;
				    G = qv;
				    B = V;
				    break;
			    case 4:
				    R = tv;
				    G = pv;
				    B = V;
				    break;

                // Red is the dominant color

			    case 5:
				    R = V;
				    G = pv;
				    B = qv;
				    break;

                // Just in case we overshoot on our math by a little, we put these here. Since its a switch it won't slow us down at all to put these here.

			    case 6:
				    R = V;
				    G = tv;
				    B = pv;
				    break;
			    case -1:
				    R = V;
				    G = pv;
				    B = qv;
				    break;

			    default:
				    R = G = B = V; // Just pretend its black/white
				    break;
			}
		}
		r = Clamp((int)(R * 255.0));
		g = Clamp((int)(G * 255.0));
		b = Clamp((int)(B * 255.0));
	}

	private int Clamp(int i)
	{
		return Mathf.Clamp(i, 0, 255);
	}
}
