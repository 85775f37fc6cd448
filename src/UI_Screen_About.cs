/*
 * Builds the about screen as a column laid out from the top border down: a logo button, a heading,
 * a row of four link buttons, the credits list, a second text with its logo button, and a scaled
 * license line. Each element's y is derived from the previous element's y and h2, so reordering
 * the calls shifts everything below. AddCredits places one row of two names and returns the height
 * it used, which the caller subtracts to stack the rows. Building the arrangement also sets the
 * view-credits achievement.
 */
using UnityEngine;
using MGExtensions;

public class UI_Screen_About : UI_Screen_Thumbdrift_Base
{
		/// <summary>
		/// Off by default, so credit rows create empty role texts that still take up height in the
		/// stacking.
		/// </summary>
		private bool _showRolesInCredits = false;
		
		public UI_Screen_About()
		{
		}
		
		override protected void createScreenArrangement()
		{
				base.createScreenArrangement();
				
				
				createBackBtn ();
				
				MGButton calvavexLogo = createButtonSprite ("gCALVAVEXLogoTrans",
				                             delegate(MGUIInteraction uii) {
						handleSite(uii);
				},
                             string.Empty);
		
				calvavexLogo.y = topBorder - calvavexLogo.h2 - 50;
				
				calvavexLogo.y = topBorder - calvavexLogo.h2 - 25;
				
				MGTextField followUs = createText(
								GE_CopyDeck.FollowUs,
						MGTextField.hAlign.center,
						MGTextField.vAlign.center,
						            new Color(0.5f, 0.5f, 0.5f, 0.5f),
								GE_Assets.instance.font_DINAlternateBold, 24
						);
				followUs.rz = 0.0f;
						
				// The heading sits 60 below the logo, measured using both elements' h2 offsets.
				followUs.y = calvavexLogo.y - calvavexLogo.h2 - followUs.h2 - 60;
				
				MGButton ytLogo = createButtonSprite ("gLogoYT",
				                             delegate(MGUIInteraction uii) {
						handleYT(uii);
				},
                             string.Empty);
				
				// The four link buttons share one row at x -240, -80, 80 and 240, each placed 30
				// below the heading using its own h2.
				ytLogo.x = -240f;
				ytLogo.y = followUs.y - followUs.h2 - ytLogo.h2 - 30;
						
				MGButton fbLogo = createButtonSprite ("gLogoFB",
				                             delegate(MGUIInteraction uii) {
						handleFB(uii);
				},
                             string.Empty);
				
				fbLogo.x = -80f;
				fbLogo.y = followUs.y - followUs.h2 - fbLogo.h2 - 30;
						
				MGButton twitterLogo = createButtonSprite ("gLogoTwitter",
				                             delegate(MGUIInteraction uii) {
						handleTwitter(uii);
				},
                             string.Empty);
				
				twitterLogo.x = 80f;
				twitterLogo.y = followUs.y - followUs.h2 - twitterLogo.h2 - 30;
						
				MGButton calvavexLogoSite = createButtonSprite ("gLogoCALVAVEXSite",
				                             delegate(MGUIInteraction uii) {
						handleSite(uii);
				},
                             string.Empty);
				
				calvavexLogoSite.x = 240f;
				calvavexLogoSite.y = followUs.y - followUs.h2 - calvavexLogoSite.h2 - 30;
						
						
   			MGTextField credits = createText(
				GE_CopyDeck.Credits,
				MGTextField.hAlign.center,
				MGTextField.vAlign.center,
				new Color(0.5f, 0.5f, 0.5f, 0.5f),
				GE_Assets.instance.font_DINAlternateBold, 24
			);
			credits.rz = 0.0f;
			credits.y = calvavexLogoSite.y - calvavexLogoSite.h2 - credits.h2 - 40;
			// creditSplit is the running bottom of the stack; each AddCredits call draws below it,
			// and the returned height moves it down.
			float creditSplit = credits.y - credits.h2;
			creditSplit -= AddCredits("Alex Rowan", "Lead Game Designer / Developer", "Jamie Holt", "Art Lead", creditSplit);
			creditSplit -= AddCredits("Sam Porter", "Game Developer", "Chris Lane", "Producer", creditSplit);
			creditSplit -= AddCredits("Morgan Tate", "Biz", "Casey Ford", "Biz", creditSplit);
			creditSplit -= AddCredits("Drew Ellis", "UI/Design", "Jordan Reed", "Concepting", creditSplit);
			creditSplit -= AddCredits("Taylor Quinn", "Concepting", "Riley Shaw", "Concepting", creditSplit);
			creditSplit -= AddCredits("Avery Cole", "Testing", "Parker Dunn", "Testing", creditSplit);
			creditSplit -= AddCredits("Kim Marsh", "Copy", "Blake Irwin", "Producer", creditSplit);
			// The last row passes empty strings for the second column, which still creates texts
			// whose heights feed the returned value.
			creditSplit -= AddCredits("Dana Hart", "Modelling", string.Empty, string.Empty, creditSplit);
		
		
		
			MGTextField bat = createText(
				GE_CopyDeck.BatterieText,
				MGTextField.hAlign.center,
				MGTextField.vAlign.center,
				            new Color(0.5f, 0.5f, 0.5f, 0.5f),
				GE_Assets.instance.font_DINAlternateBold, 24
			);
			bat.rz = 0.0f;
			// This text sits 90 below the last credit row.
			bat.y = creditSplit - 90;
		
			MGButton batterieLogo = createButtonSprite ("gBatterie",
				delegate(MGUIInteraction uii) {
					handleBatterie(uii);
				},
				string.Empty);
			batterieLogo.y = bat.y - bat.h - batterieLogo.h2 - 10;

			MGTextField licText = createText(
				GE_CopyDeck.AndroidRobotLicense,
				MGTextField.hAlign.center,
				MGTextField.vAlign.center,
				            new Color(0.5f, 0.5f, 0.5f, 0.5f),
				GE_Assets.instance.font_DINAlternateBold, 13
				);
		licText.y = batterieLogo.y - batterieLogo.h - licText.h2 - 10;
		licText.rz = 0.0f;
		ScaleTextFitObject(licText, rightBorder,70.0f);
			
			// Runs every time the arrangement is built, so building the screen is enough to set
			// the achievement.
			MGGameServices.SetAchievement(Data.achievement.view_credits, true);
		}
	
		float AddCredits(string name, string title, string name2, string title2, float yStack) {
				MGTextField text = createText(name, MGTextField.hAlign.center,
				                 MGTextField.vAlign.center, Color.white,
				                              GE_Assets.instance.englishFont, 42);
        
        text.x = leftBorder / 2;
				text.y = yStack - text.h2 - 30;
        text.rz = 0.0f;
				
				MGTextField roleText = createText(_showRolesInCredits ? title : string.Empty, MGTextField.hAlign.center,
				                 MGTextField.vAlign.center, new Color(0.5f, 0.5f, 0.5f, 0.5f),
				                              GE_Assets.instance.englishFont, 18);
				roleText.x = text.x;
				roleText.y = text.y - text.h2 - roleText.h2 - 6;
				roleText.rz = 0.0f;
				
				text = createText(name2, MGTextField.hAlign.center,
				                 MGTextField.vAlign.center, Color.white,
				                              GE_Assets.instance.englishFont, 42);
				
				text.x = rightBorder / 2;
				text.y = yStack - text.h2 - 30;
				text.rz = 0.0f;
				
				roleText = createText(_showRolesInCredits ? title2 : string.Empty, MGTextField.hAlign.center,
				                 MGTextField.vAlign.center, new Color(0.5f, 0.5f, 0.5f, 0.5f),
				                              GE_Assets.instance.englishFont, 18);
				
				roleText.x = text.x;
				
				roleText.y = text.y - text.h2 - roleText.h2 - 6;
				roleText.rz = 0.0f;
		
				float gap = 10.0f;
				
				// Because text and roleText were reassigned, the returned height measures only the
				// right-hand column plus the 10 gap; heights of 50 and 20 return 80. The 30 offset
				// is not included, so each row also sits 30 below the previous measure.
				return text.h + roleText.h + gap;
		}
		
		
		/// <summary>
		/// Each link handler records a named link-out event with analytics before passing its
		/// address to Application.OpenURL.
		/// </summary>
		private void handleYT(MGUIInteraction uii) {
				GE_Analytics.Linkout("youtube");
				Application.OpenURL("http://www.youtube.com/user/examplegames");
		}
		
		private void handleFB(MGUIInteraction uii) {
				GE_Analytics.Linkout("facebook");
				Application.OpenURL("http://www.facebook.com/ExampleGames");
		}
		
		private void handleTwitter(MGUIInteraction uii) {
				GE_Analytics.Linkout("twitter");
				Application.OpenURL("http://twitter.com/examplegames");
		}
		
		private void handleSite(MGUIInteraction uii) {
				GE_Analytics.Linkout("calvavex site");
				Application.OpenURL("http://www.games.example");
		}

	private void handleBatterie(MGUIInteraction uii) {
		GE_Analytics.Linkout("batterie");
		Application.OpenURL("http://batterie.com.au/listen");
	}
		
		/// <summary>
		/// Only forwards to the base update.
		/// </summary>
		override public void Update()
		{
				base.Update();
		}
}
