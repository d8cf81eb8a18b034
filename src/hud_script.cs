/*
 * Builds the touch HUD. Awake lays out GUITexture buttons relative to the screen, and LateUpdate
 * turns touches into button flags and a virtual joystick. FixedUpdate updates the flashlight and
 * use icons, and OnGUI draws the health bar and weapon icon, plus a pause and inventory window
 * while the bag is open. UseBag opens and closes that window, nearly stops time and hides the
 * combat buttons.
 */
using System;
using UnityEngine;

[Serializable]
public class hud_script : MonoBehaviour
{
public bool isNearUse;
public bool isLookingUse;
public bool isBagOpen;
public bool showMobileHud;

public char_data_script myPlayerData;

//script texts
public GUIText dialogLabel;
public Texture hp_full;
public Texture hp_curr;
//lowerLeft
//火
public GUITexture Fire_1;
public GUITexture Fire_2;
//使用
public GUITexture Use;
public GUITexture Use2;
//换弹
public GUITexture Reload;
//手电
public GUITexture Flash;
public Texture flash_on;
public Texture flash_off;
//切换右手武器
public GUITexture Weap_r;
//切换左手武器
public GUITexture Weap_l;
public Rect WeapRect;
//一番物
public GUITexture Bag;
//暂停
public Rect PauseRect;

//player input related stuff--------------------
public Vector3 move_direction;
[HideInInspector]
public float touchX;
[HideInInspector]
public float touchY;
public bool fire_1_pressed;
public bool fire_2_pressed;
public bool use_pressed;
public bool use2_pressed;
public bool reload_pressed;
public bool flash_pressed;
public bool weap_r_pressed;
public bool weap_l_pressed;
public bool isSprinting;

private static void SetPosX (Transform target, float x)
{
    Vector3 pos = target.position;
    pos.x = x;
    target.position = pos;
}
private static void SetPosY (Transform target, float y)
{
    Vector3 pos = target.position;
    pos.y = y;
    target.position = pos;
}

public virtual void Awake ()
{
    myPlayerData=(char_data_script)GameObject.FindWithTag("Player").GetComponent(typeof(char_data_script));
    
    //火
    SetPosX(Fire_2.transform, (Screen.width-5-Fire_2.pixelInset.width)/Screen.width);
    SetPosY(Fire_2.transform, 5f/Screen.height);
    // Each later button is placed from the position already computed for a neighbour, so this
    // order must be kept. Fire_1 goes left of Fire_2 and 2 px above its top.
    SetPosX(Fire_1.transform, (Fire_2.transform.position.x*Screen.width-Fire_1.pixelInset.width)/Screen.width);
    SetPosY(Fire_1.transform, (Fire_2.transform.position.y*Screen.height+Fire_2.pixelInset.height+2)/Screen.height);
    //换弹
    SetPosX(Reload.transform, (Fire_2.transform.position.x*Screen.width-Reload.pixelInset.width)/Screen.width);
    SetPosY(Reload.transform, (Fire_1.transform.position.y*Screen.height+Fire_1.pixelInset.height+2)/Screen.height);
    //使用
    SetPosX(Use.transform, (Fire_2.transform.position.x*Screen.width+Fire_2.pixelInset.width/2-Use.pixelInset.width/2)/Screen.width); //水平中线和Fire2的中线对齐
    SetPosY(Use.transform, (Reload.transform.position.y*Screen.height+Reload.pixelInset.height+5)/Screen.height);
    //使用2
    SetPosX(Use2.transform, (Use.transform.position.x*Screen.width-5-Use2.pixelInset.width)/Screen.width);
    SetPosY(Use2.transform, Use.transform.position.y); //水平中线对齐

    //Weap_r
    SetPosX(Weap_r.transform, (Screen.width-5-Weap_r.pixelInset.width)/Screen.width);
    SetPosY(Weap_r.transform, (Screen.height-5-Weap_r.pixelInset.height)/Screen.height);
    //weap_l
    SetPosX(Weap_l.transform, (Weap_r.transform.position.x*Screen.width-10-Weap_l.pixelInset.height*2-Weap_l.pixelInset.width)/Screen.width);
    SetPosY(Weap_l.transform, Weap_r.transform.position.y); //水平中线对齐
    //获取weapRect
    WeapRect = new Rect(Weap_l.transform.position.x*Screen.width+Weap_l.pixelInset.width+5,Weap_r.transform.position.y,Weap_l.pixelInset.height*2,Weap_r.pixelInset.height); //*screen.width是像素点

    //手电Flash
    SetPosX(Flash.transform, 5f/Screen.width);
    SetPosY(Flash.transform, 2f/3f);
    Flash.enabled = false;
    
    //背包Bag-----------------------------------
    SetPosX(Bag.transform, (Flash.transform.position.x*Screen.width+Flash.pixelInset.width/2 - Bag.pixelInset.width/2)/Screen.width);
    SetPosY(Bag.transform, (Flash.transform.position.y*Screen.height+Flash.pixelInset.height+10)/Screen.height);
    //对话框
    SetPosX(dialogLabel.transform, (Bag.transform.position.x*Screen.width+Bag.pixelInset.width+15)/Screen.width);
    SetPosY(dialogLabel.transform, (Bag.transform.position.y*Screen.height+Bag.pixelInset.height)/Screen.height);

    //暂停键
    PauseRect = new Rect(2*Bag.transform.position.x*Screen.width+Bag.pixelInset.width, 5f, Screen.width-(2*Bag.transform.position.x*Screen.width+Bag.pixelInset.width)-5f, Screen.height-10f); 

}
public virtual void  FixedUpdate (){
    //flash
    if(myPlayerData.flash_light==null){
        Flash.enabled = false;
    }else{
        Flash.enabled = true;
    if(myPlayerData.flash_light.isON)Flash.texture = flash_on;
    else Flash.texture = flash_off;
    }
    //use-----fix
    Use.enabled = (!isBagOpen&&(isNearUse||isLookingUse));
    Use2.enabled = ((!isBagOpen&&isNearUse)&&isLookingUse);
    // Cleared every step, so isLookingUse stays true only if something sets it again before the
    // next step.
    isLookingUse=false;
}
public virtual void LateUpdate(){
    //clear touch boolians----忍住不break保证函数用尽，防止点击一次会触发多次
    use_pressed = false;
    use2_pressed = false;
    reload_pressed  = false;
    flash_pressed = false;
    weap_r_pressed   = false;
    weap_l_pressed  = false;
    isSprinting    = false;
    bool shoot = false;
    if(Input.touches.Length>0){
        bool realMove=false;
        foreach(Touch t in Input.touches){
        if(t.phase == TouchPhase.Began){
            // Only the first button hit by a new touch reacts, checked in this order with Bag
            // first. Fire_2 flips on each tap, while Fire_1 stays latched only as long as shoot
            // keeps being set.
            if(Bag.HitTest(t.position)){UseBag();
            }else if(Fire_1.HitTest(t.position)&&!fire_1_pressed){fire_1_pressed=true;shoot=true;
            }else if(Fire_2.HitTest(t.position))fire_2_pressed = !fire_2_pressed;
            else if(Use.HitTest(t.position))use_pressed=true;
            else if(Use2.HitTest(t.position))use2_pressed=true;
            else if(Reload.HitTest(t.position))reload_pressed=true;
            else if(Flash.HitTest(t.position))flash_pressed=true;
                else if(Weap_r.HitTest(t.position))weap_r_pressed=true;
                else if(Weap_l.HitTest(t.position))weap_l_pressed=true;
        
        }else if(t.phase!=TouchPhase.Ended&&t.phase!=TouchPhase.Canceled){
            // Moving touches on the left half act as a joystick by summing their deltas. On a 720
            // px tall screen the player sprints once the offset reaches 180 px.
            if(t.position.x<Screen.width/2){
                realMove=true;
                touchX+=t.deltaPosition.x;
                touchY+=t.deltaPosition.y;
                if(Vector2.Distance(Vector2.zero, new Vector2(touchX,touchY)) >= Screen.height/4.0f) //和Joystick.cs里一致
                    isSprinting=true;
            }
            else if(fire_1_pressed&&!shoot) //若点射 鼠标移动射击
                    shoot = true;
        }
        }
        // Without a held left-half touch, the joystick snaps back to the centre.
        if(!realMove){
            touchX=0;
            touchY=0;
        }
    }
    else{
        touchX=0;
        touchY=0;
    }
    move_direction = new Vector3(touchX, 0, touchY);
    // Fire_1 stays pressed only in frames where a new tap or a moving right-half touch set shoot.
    fire_1_pressed = fire_1_pressed&&shoot;
    //display cursor on bag
    Screen.showCursor = isBagOpen;
}


public virtual void UseBag (){
    isBagOpen=!isBagOpen;
    // Time nearly stops at 0.0001 while the bag is open, and closing the bag restores speed 1.
    if(isBagOpen) Time.timeScale = 0.0001f;
    else Time.timeScale = 1f;
    Fire_1.enabled = !isBagOpen;
    Fire_2.enabled = !isBagOpen;
    Reload.enabled = !isBagOpen;
    Weap_r.enabled = !isBagOpen;
    Weap_l.enabled = !isBagOpen;

}
public virtual void OnGUI (){
    //overall hp bar
    GUI.DrawTexture (new Rect(2,2,Screen.width/2,5), hp_full, ScaleMode.StretchToFill, true, 10.0f);
    GUI.DrawTexture (new Rect(2,2,Screen.width/2*(myPlayerData.hp/myPlayerData.hp_max),5), hp_curr, ScaleMode.StretchToFill, true, 10.0f

        );

    if(myPlayerData.current_weapon!=null)
        GUI.DrawTexture(WeapRect, ((pickup_script)myPlayerData.current_weapon.GetComponent(typeof(pickup_script))).hud_texture,ScaleMode.StretchToFill, true, 10.0f);
    if(isBagOpen){
        GUI.Window(0, PauseRect, id => ThePauseMenu(), "Pause Menu");
        // Joystick input is zeroed on every GUI pass while the menu is shown.
        touchX = 0;
        touchY = 0;
    }
}
public virtual void ThePauseMenu ()
{

    if(GUI.Button(new Rect(10, 10, PauseRect.width/4-20, PauseRect.height/8), "Resume")){
        UseBag();
    }
    if(GUI.Button(new Rect(10, 20+PauseRect.height/8, PauseRect.width/4-20, PauseRect.height/8), "Main Menu")){
        // The time scale is restored first because an open bag leaves it at 0.0001.
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }
    if(GUI.Button(new Rect(10, 30+PauseRect.height/8*2, PauseRect.width/4-20, PauseRect.height/8), "Restart")){
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
    }
    if(GUI.Button(new Rect(10, 40+PauseRect.height/8*3, PauseRect.width/4-20, PauseRect.height/8), "Quit")){
        Application.Quit();
    }
    int Y=0;
    int X=0;
    for(int i=0;i<myPlayerData.inventory.Length;i++){
        // Inventory slots form a three-column grid to the right of the menu buttons. Slot 4 lands
        // in column 1, row 1, at x = width/2 and y = height/8 inside the window.
        X=(int)Mathf.Abs(i%3);
        Y=i/3;
        if(myPlayerData.inventory[i]!=null)
            GUI.Button(new Rect((PauseRect.width/4)+(X*(PauseRect.width/4)), Y*(PauseRect.height/8), PauseRect.width/4, PauseRect.height/8), ((pickup_script)myPlayerData.inventory[i].GetComponent(typeof(pickup_script))).hud_texture);
        else
            GUI.Button(new Rect((PauseRect.width/4)+(X*(PauseRect.width/4)), Y*(PauseRect.height/8), PauseRect.width/4, PauseRect.height/8), "empty slot");
    }
}

public virtual void Main (){}
}
