/*
 * Drives a character Animator from the keyboard by writing an integer animstate each frame, and
 * offers range-checked attack logging. Update first sets running (1) or idle (0) from the right
 * arrow, then any attack key pressed that frame overwrites it. An attack value is therefore
 * written only on the frame of its key press and replaced by 0 or 1 on the next frame.
 */
using DG.Tweening;


using UnityEngine;



// 角色动画



public class Player1 : MonoBehaviour

{

    public Animator animtor;

    public Transform target;//敌人位置



    public string combskill = "";//技能



    private bool isSkill;//连招技能

    private float combTimer;//计时器





    void Update()

    {

        // 键盘上的->移动控制

        if (Input.GetKey(KeyCode.RightArrow))

        {

            animtor.SetInteger("animstate", 1);//跑步

        }

        else

        {

            animtor.SetInteger("animstate", 0);//待机

        }



        // 攻击

        if (Input.GetKeyDown(KeyCode.RightShift))//程序化键盘右Shift键

        {

            animtor.SetInteger("animstate", 3);//拳击

           

        }



        if (Input.GetKeyDown(KeyCode.Keypad1))//程序化小键盘1键

        {

            animtor.SetInteger("animstate", 4);//脚踢

           

        }



        // Later checks win within one frame: pressing Keypad1 and Keypad2 together leaves
        // animstate at 5.
        if (Input.GetKeyDown(KeyCode.Keypad2))//程序化小键盘2键

        {

            animtor.SetInteger("animstate", 5);//上勾拳

        }







        if (Input.GetKeyDown(KeyCode.F1))//程序化键盘F1键

        {

            animtor.SetInteger("animstate", 6);//剪刀腿

        }



        if (Input.GetKeyDown(KeyCode.Keypad4))//程序化小键盘4键

        {

            animtor.SetInteger("animstate", 7);//覆盖招式01

        }

        if (Input.GetKeyDown(KeyCode.Keypad5))//程序化小键盘5键

        {

            animtor.SetInteger("animstate", 8);//覆盖招式02

        }

        if (Input.GetKeyDown(KeyCode.Keypad0))

        {

            animtor.SetInteger("animstate", 9);//死亡

        }

    }



    // 战斗拳



    public void AttackBoxing()

    {

        // Logs a hit only when the target is within 5 world units, inclusive; the kick uses the
        // same range.
        if ((transform.position - target.position).magnitude <= 5)

        {

            Debug.Log("拳击" + target.name);

        }

    }



    // 战斗踢



    public void AttackKick()

    {



        if ((transform.position - target.position).magnitude <= 5)

        {

            Debug.Log("脚踢" + target.name);

        }

    }



    public void RevertTimerEvent()

    {

        isSkill = true;//复位

        combTimer = 0f;

    }

}
