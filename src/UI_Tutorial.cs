/*
 * Pages through three tutorial screens. NextClick and PrevClick move m_currentPage within 1 to 3
 * and aim the page tweens between the side offsets and m_zero, so one page slides out as the next
 * slides in. Page1, Page2 and Page3 then switch the page on, replay its tween, colour the three
 * dots and show or hide the arrow buttons. callWhenFinished is set to one of the PageN_Done
 * methods, and each of them clears its own tween's callback.
 */
using UnityEngine;

public class UI_Tutorial : UI
{
    public TweenPosition m_tweenpg1;
    public TweenPosition m_tweenpg2;
    public TweenPosition m_tweenpg3;
    public GameObject m_page1;
    public GameObject m_page2;
    public GameObject m_page3;
    public Vector3 m_rDist;
    public Vector3 m_lDist;
    public Vector3 m_zero;
    /// <summary>
    /// Counted from 1. Initialize sets it to 1 after showing the first page.
    /// </summary>
    public int m_currentPage;
    public float m_tweenDuration;
    public UISprite m_dot1;
    public UISprite m_dot2;
    public UISprite m_dot3;
    public Color m_enabledColor;
    public Color m_disabledColor;
    public GameObject m_disabledButtonR;
    public GameObject m_disabledButtonL;
    public GameObject m_nextButton;
    public GameObject m_prevButton;

    public override void Initialize()
    {
        base.Initialize();
        Page1();
        m_currentPage = 1;
    }
    public void NextClick()
    {
       
        // Clears pending finish callbacks so that an earlier slide's callback cannot fire during
        // this one.
        m_tweenpg1.callWhenFinished = null;
        m_tweenpg2.callWhenFinished = null;
        m_tweenpg3.callWhenFinished = null;

        // Moves forward only from pages 1 and 2. On page 3 the value stays at 3, and the page 3
        // branch replays its slide.
        if (m_currentPage >= 1 && m_currentPage <= 2)
        {
            m_currentPage = m_currentPage + 1;
        }

           if (m_currentPage == 1)
        {
            Page1();
        }

           if (m_currentPage == 2)
           {

               // Page 2 comes in from the right while page 1 leaves to the left.
               m_tweenpg2.from = m_rDist;
               m_tweenpg2.to = m_zero;
               m_tweenpg1.from = m_zero;
               m_tweenpg1.to = m_lDist;

               m_tweenpg1.Reset();
               m_tweenpg1.Play(true);
               m_tweenpg1.callWhenFinished = "Page2_Done";
               Page2();
           }

         if (m_currentPage == 3)
           { 
        m_tweenpg3.from = m_rDist;
        m_tweenpg3.to = m_zero;
        m_tweenpg2.from = m_zero;
        m_tweenpg2.to = m_lDist;

        m_tweenpg2.Reset();
        m_tweenpg2.Play(true);
        m_tweenpg2.callWhenFinished = "Page3_Done";
          
        Page3();
      
     }
    }

    public void PrevClick()
    {

        // Clears callbacks here too, for the same reason as in NextClick.
        m_tweenpg1.callWhenFinished = null;
        m_tweenpg2.callWhenFinished = null;
        m_tweenpg3.callWhenFinished = null;

        // Moves back only from pages 2 and 3, so on page 1 the page 1 branch replays.
        if (m_currentPage >= 2 && m_currentPage <= 3)
        {
            m_currentPage = m_currentPage - 1;
        }


        if (m_currentPage == 1)
        {

            // Page 1 returns from the left while page 2 slides off to the right.
            m_tweenpg1.from = m_lDist;
            m_tweenpg1.to = m_zero;
            m_tweenpg2.from = m_zero;
            m_tweenpg2.to = m_rDist;

            m_tweenpg2.Reset();
            m_tweenpg2.Play(true);
            m_tweenpg2.callWhenFinished = "Page1_Done";
            Page1();
        }

        if (m_currentPage == 2)
        {
            
            // Page 2 returns from the left while page 3 slides off to the right.
            m_tweenpg2.from = m_lDist;
            m_tweenpg2.to = m_zero;
            m_tweenpg3.from = m_zero;
            m_tweenpg3.to = m_rDist;

            m_tweenpg3.Reset();
            m_tweenpg3.Play(true);
            m_tweenpg3.callWhenFinished = "Page2_Done";
            Page2();
        }

         if (m_currentPage == 3)
         {

             Page3();
         }
        
      
    }

   /// <summary>
   /// Activates only page 1. The dots are recoloured, and the back arrow is swapped for its
   /// disabled copy.
   /// </summary>
   public void Page1()
   {
        m_page1.SetActive(true);
        
        m_tweenpg1.duration = m_tweenDuration;
        m_tweenpg1.Reset();
        m_tweenpg1.Play(true);

        m_dot1.color = m_enabledColor;
        m_dot2.color = m_disabledColor;
        m_dot3.color = m_disabledColor;

        m_prevButton.SetActive(false);
        m_disabledButtonL.SetActive(true);
        
   } 


    public void Page2()
   {
        // Both arrows become active and both disabled copies are hidden, since a middle page can
        // move either way.
        m_page2.SetActive(true);

        m_tweenpg2.duration = m_tweenDuration;
        m_tweenpg2.Reset();
        m_tweenpg2.Play(true);

        m_dot2.color = m_enabledColor;
        m_dot1.color = m_disabledColor;
        m_dot3.color = m_disabledColor;

        m_disabledButtonR.SetActive(false);
        m_disabledButtonL.SetActive(false);
      
        m_nextButton.SetActive(true);
        m_prevButton.SetActive(true);
   }

    /// <summary>
    /// The next arrow is swapped for its disabled copy, because page 3 is the last.
    /// </summary>
    public void Page3()
    {
        m_page3.SetActive(true);
        m_tweenpg3.duration = m_tweenDuration;
        m_tweenpg3.Reset();
        m_tweenpg3.Play(true);
       
        m_dot3.color = m_enabledColor;
        m_dot2.color = m_disabledColor;
        m_dot1.color = m_disabledColor;

        m_nextButton.SetActive(false);
        m_disabledButtonR.SetActive(true);

    }

    public void Page1_Done()
    {
        m_tweenpg1.callWhenFinished = null;
    }

    public void Page2_Done()
    {
        m_tweenpg2.callWhenFinished = null;
    }

    public void Page3_Done()
    {
        m_tweenpg3.callWhenFinished = null;
    }
    
    }
