using System;
using System.IO;
using UnityEngine;

[System.Serializable]
public class Splash_Main : MonoBehaviour
{
 //Параметры сплэш-заставки          
 public float BackgroundWidth = 1.0f; //Ширина сэвера 1/2 сетки
 public float BackgroundHeight = 0.75f; //Высота сэвера, что получится из закона сохранения энергии
 public float PositionZ = 3.0f;
 public float PositionY = 1.25f; //Местоположение по y для сплэша из закона сохранения энергии
 public int SplashNumber = 3; //Колличество экранов для Сплэша
 public int FadeInTime = 1000; //Время в миллисекундах
 public int ViewTime = 2000; //для предыдущих картинок
 public int FadeOutTime = 1000; //и для последующих Сплэш экранов, появление в начале
 /// <summary>
 /// Must not exceed FadeOutTime: the background fade time is FadeOutTime - FadeInNextTime and has
 /// to stay above zero.
 /// </summary>
 public int FadeInNextTime = 0; //Время смещения затухающего слоя, после которого начинается отображение нового
					        //Должно быть меньше, чем SplashOutTime, заполнение части сплэш

 private string SplashPath; //Просто для удобства, позже будет выбрано
 private GameObject[] Splash;
 private GameObject SplashBG;

 private int count;
	
 public void SplashStart(int cnt)
 {
	Splash[cnt] = GameObject.CreatePrimitive (PrimitiveType.Plane); //каждому сплэшу своя безликая страницая
	Splash_Life slf = (Splash_Life) Splash[cnt].AddComponent("Splash_Life");
	slf.Init(cnt, BackgroundWidth, BackgroundHeight, PositionY, PositionZ, SplashPath, FadeInTime, ViewTime, FadeOutTime, FadeInNextTime);
 }
 
 public void SplashBGStart()
 {
	SplashBG = GameObject.CreatePrimitive (PrimitiveType.Plane);
	Splash_Life slf = (Splash_Life) SplashBG.AddComponent("Splash_Life");
	// The background fades over the part of a fade-out that is left after the last image has
	// started.
	slf.InitBG(BackgroundWidth, BackgroundHeight, PositionY, PositionZ, FadeOutTime - FadeInNextTime);
 }
 
 public void Start()
 {
Screen.showCursor = false;
//Подгрузка Сплэша
Splash = new GameObject[SplashNumber]; //Определяем количество якобы сплэшов
SplashPath = FileUtils.GetAppPath() + "/Load/Splash/";

if (Stat.isLog) Debug.Log("Splash Path=" + SplashPath);

//Запуск
count = SplashNumber-1;
// The background is created before the first image.
SplashBGStart(); //В первую очередь задний план
SplashStart(count); 

tag = "start";
}
 
public void Update()
{
if (count >= 0){
 //если текущего сплэша не существует - создать его
 if(!Splash[count]) {count--; if(count>=0)SplashStart(count);}
 
 //если сплэша с тегом stop - создать следующий
 else{
  // A "stop" tag starts the next image so the two fades overlap.
  if(Splash[count].CompareTag("stop")){count--; if(count>=0)SplashStart(count); //запуск с задержкой
  else if(SplashBG) SplashBG.SendMessage("StopBG"); //Последним выводится фон
 }} 
} //if count ends
 
else {
// The tag on this object makes sure the level is loaded only once.
if(!CompareTag("stop"))
{tag="stop";
 Application.LoadLevelAdditive(1); //выведем основной объект (сами зацениваем разные разрешения экранов и регулируем ее размер), выводим на заранее подгруженную сцену доконца загруженную
 if(SplashBG) SplashBG.SendMessage("StopBG"); //Последним выводится фон
 } //tag stop назначается только один раз для всех сплэшей, относящихся к одному Splash_Main, и происходит автоматическая коммутация сплэш-экранов во время их ухода
 else {if(!SplashBG) Destroy(gameObject);}
} //count else
} //Update

public void Main()
{}
} //Class
