/*
 * Moves two objects with iTween toward the scene object named end_position, and snaps each back to
 * start_position once it reaches the end's x, so the pair loops like a conveyor. Scene objects
 * with both names must exist when Start runs, or reading their transforms fails.
 */
using UnityEngine;

//移动落钱的跑道
public class paodao : MonoBehaviour {

    private Vector3 StartPosition;  //移动的初始位置;
    private Vector3 EndPosition; //移动的结束位置;
    public GameObject StartG; //拥有该脚本的物体
    public GameObject EndG; //拥有该脚本的物体
    private Vector3 StartP;//平移之后的标记;
    private Vector3 EndP;//平移之后的标记；
    private GameObject Start_position;
    private GameObject End_position;
    /// <summary>
    /// Static, so it is shared by every instance, and changing it alters the speed of all runways.
    /// </summary>
    public static float MoveSpeed = 0.3f;

    private void Start ()
    {
        this.Start_position = GameObject.Find("start_position");
        this.End_position = GameObject.Find("end_position");
        this.StartPosition = Start_position.transform.position;
        this.EndPosition = End_position.transform.position;
        EndP = EndG.transform.position;
        StartP = StartG.transform.position;
    }
    private void Update()
    {
        // The reset fires once x is at or below the end's x, so the loop only works when the end
        // point lies at lower x than the start.
        if (EndG.transform.position.x <= EndPosition.x)
        {
            EndG.transform.position = StartPosition;
        }
        else
        {
            ITweenMove(EndG);
        }

        if (StartG.transform.position.x <= EndPosition.x)
        {
            StartG.transform.position = StartPosition;
        }
        else
        {
            ITweenMove(StartG);
        }
    }

    /// <summary>
    /// 使用iTween插件平移物体
    /// </summary>
    void ITweenMove(GameObject G)
    {
        // Called every frame, so a fresh linear MoveTo toward EndPosition at MoveSpeed is issued
        // each update.
        iTween.MoveTo(G, iTween.Hash("position", EndPosition, "speed", MoveSpeed, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none));
    }
}
