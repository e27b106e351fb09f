using System;
using System.IO;
using UnityEngine;

[System.Serializable]
public class Splash_Life : MonoBehaviour
{
 private int fade;
 
 public int Num;
 
 private Color scolor;
 private float astep;
 public float acalc;
 private float ct, et, etnex;
 
 private int s_w; //Переменные для работы со Splash
 private int s_h;
 private Texture2D SplashTexture;
 
 private int l_fin_tm=0; //local vars for lerps
 private int l_vw_tm=0;
 private int l_fout_tm=0;
 private int l_finn_tm=0;
 
 public void Awake()
 {
 	// 99 is the idle state, so Update does nothing until Init or StopBG picks a state.
 	fade=99;
	s_w = Screen.width; //Параметры Сплэша
 	s_h = Screen.height;
 } //Awake
 
 public void Setup(float bg_w, float bg_h, float pos_y, float pos_z)
 {
 	renderer.enabled = false;
	transform.Rotate(90, 180, 0); //Задний план перевернутый
 	Vector3 scx = transform.localScale; scx.x = bg_w; transform.localScale = scx; //Ширина сэвера 1/2 сетки
 	Vector3 scz = transform.localScale; scz.z = bg_h; transform.localScale = scz; //Высота сэвера, что получится из закона сохранения энергии
 	Vector3 psy = transform.position; psy.y = pos_y; transform.position = psy;
	// Each plane sits 0.1 behind the given z; when a fade-out passes the next-start point, the
	// plane moves forward again.
	Vector3 psz = transform.position; psz.z = pos_z + 0.1f; transform.position = psz; //Задний план прозрачный
 
 //Создание текстур
 SplashTexture = new Texture2D(s_w,s_h,TextureFormat.ARGB32,false); 
 // The texture is allocated at screen size here; LoadImage in Init then resizes it to the image.
 renderer.material.mainTexture = SplashTexture;
 renderer.material.shader = Shader.Find("Transparent/Diffuse");
 } //Splash setup
 
 public void Init(int cnt, float bg_w, float bg_h, float pos_y, float pos_z, string sp_path, int fin_tm, int vw_tm, int fout_tm, int finn_tm)
 {
	byte[] imageFile = null; //переменная заполняющая объект
	fade = 99; //запрет на действия, установлено при создании без параметров
	
	Num= cnt + 1; //Номер экрана Сплэша
	
	l_fin_tm = fin_tm;
	l_vw_tm = vw_tm;
	l_fout_tm = fout_tm;
	l_finn_tm = finn_tm;
	
 	string filename = sp_path + "Splash" + Num + ".jpg"; //Подгрузка картинок
	// A missing file destroys the plane right away; Splash_Main sees the empty slot and goes on to
	// the next index.
	if(System.IO.File.Exists(filename)){
	Setup(bg_w, bg_h, pos_y, pos_z); //Сетап внутренний
	imageFile = System.IO.File.ReadAllBytes(filename);
 	SplashTexture.LoadImage(imageFile);
 	SplashTexture.Apply();
 	scolor = Color.white;
 	scolor.a = 0; //Установка пустоты перед началом передних фонов
 	renderer.material.color = scolor;
	// astep is the alpha change per second; a 1000 ms fade gives 1/(0.001*1000) = 1. A time of
	// zero divides by zero.
	astep = 1/(0.001f*l_fin_tm);
	et = Time.time + 0.001f * l_fin_tm;	
	
	if (Stat.isLog) Debug.Log("Splash started: " + filename);	
 	
 	// States: -1 fading in, 0 fully shown, 1 fading out, 99 idle.
 	fade = -1; //разрешение движений
  	tag = "start";
 	renderer.enabled = true; //Включить сплэш
 	}
 	else Destroy(this.gameObject);
 } //Splash init
 
 public void InitBG(float bg_w, float bg_h, float pos_y, float pos_z, int fout_tm)
 {
	fade = 99; //запрет на действия, установлено при создании без параметров
	
	// 9999 only tags the background plane in log messages.
	Num= 9999; //Номер экрана Сплэша
	
	l_fout_tm = fout_tm;
	
	// A 1x1 texture is enough for a single solid black pixel.
	s_w = 1;
	s_h = 1;

	// The extra 0.1 places the background one step behind the splash images.
	Setup(bg_w, bg_h, pos_y, pos_z + 0.1f);
 	scolor = Color.black;
	SplashTexture.SetPixel(0,0,scolor);
	SplashTexture.Apply();
 	renderer.material.color = scolor;
 	renderer.enabled = true; //Включить фон
	
	if (Stat.isLog) Debug.Log("Splash 9999 started");	
 } //Splash bg init
 
 public void StopBG()
 {
	// Begins the background fade-out; etnex is not set here, so it keeps its default of 0.
	astep= 1/(0.001f*l_fout_tm);
 	et = Time.time + 0.001f * l_fout_tm;
	float start = Time.time; 
	fade=1;
 }
 
 public void Update()
 {ct = Time.time;
 if(fade==-1){
 if(ct>et){scolor.a = 1; renderer.material.color = scolor; 
 		  et = Time.time + 0.001f *l_vw_tm; fade= 0;} //включить до полного
 else {acalc= 1 - (et - ct)*astep; 
 scolor.a = acalc; renderer.material.color = scolor;}}//Fade in часть, 1 - y
 
 else if(fade==0){
 // etnex marks when the next splash may start: l_finn_tm ms after this fade-out begins.
 if(ct>et){astep = 1/(0.001f * l_fout_tm); et = Time.time + 0.001f * l_fout_tm; etnex = Time.time + 0.001f * l_finn_tm; fade = 1; //выключить до полного
 }}//view time
 
 else if(fade==1){
 // Tagging "stop" tells Splash_Main to start the next image while this one is still fading out.
 if(ct>etnex && !CompareTag("stop"))
 {//для следующего сплэша позволить его стартовать
 // Moving forward 0.1 undoes the Setup offset, so the incoming splash is drawn behind this one.
 Vector3 pos = transform.position; pos.z -= 0.1f; transform.position = pos;
 tag = "stop";}
 if(ct>et){scolor.a= 0; renderer.material.color = scolor; fade = 99;if (Stat.isLog) Debug.Log("Splash " + Num + " stoped"); Destroy(this.gameObject);}
 else {acalc= (et - ct)*astep; 
 scolor.a = acalc; renderer.material.color = scolor;}
 }//Fade out часть, y
	}//Update

public void Main()
{}
} //class end
